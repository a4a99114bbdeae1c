namespace AlwaysOnline.Model
{
    /// <summary>
    /// Startup stages, listed in the order they are reached.
    /// </summary>
    public enum AppState
    {
        DeviceInit,//未初始化
        NotLogin,//未登录
        LoginComplete,//用户已登录
        ServiceInitComplete, //服务初始化完成
        Normal,//正常运行
        UserWaiting,//等待用户登录
        Login,//登录中
        LoginOut//已退出登录
        
   


    }
}
