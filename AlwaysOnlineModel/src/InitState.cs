namespace AlwaysOnline.Model
{
   /// <summary>
   /// FirstInit is 0 and is the default for a fresh value.
   /// </summary>
   public enum InitState
    {
       FirstInit,//第一次打开应用。未初始化过
       NotInit, //已初始化过没有连接上服务器
       DeviceInit_Fail, //设备等初始化失败
       DeviceInit_Sucess,
       UpdateNetConfig_Fail,//更新网络配置失败
       UpdateNetConfig_Success,
       Check,//待检测
       Checking,//检测中
       InitError,//初始化错误
       APNBeginSet,//开始设置APN
       APNSetting,//设置APN中
       GuideToNext,//引导进入下一步
       Finish//完成
    }
}
