namespace AlwaysOnline.Model
{
    /// <summary>
    /// The member order sets the numeric values. Reordering changes any stored or compared
    /// integers.
    /// </summary>
    public enum RequestType
    {
        GetServiceStatusInfo, //获取当前套餐流量余量
        ActiveInetAccessService,//激活认证服务
        GetInetAccessServicePlan,//获取认证计划
        OpenInternet,//主动触发认证
        CloseInternet//主动关闭认证



    }



}
