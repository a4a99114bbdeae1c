namespace AlwaysOnline.Model
{
  /// <summary>
  /// Loading steps, listed in the order they run.
  /// </summary>
  public  enum LoadingState
  {
       CheckSIMCard,//检测SIM卡
       CheckServerState,//检测服务器状态
       CheckUserInfo,//设备注册
       CheckPlan,//检查认证计划状态
       Begin,//开始加载
       LoadingNotif,//加载提示
       Loading,//加载中
       Complete//加载完成
    }
}
