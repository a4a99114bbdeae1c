namespace AlwaysOnline.Model
{
    /// <summary>
    /// Loading is 0 and is the default. Def is a separate member, not the default.
    /// </summary>
    public enum ServerConnectState
    {
        Loading,//正在加载
        Loadfail,//加载失败
        FirstActivation,//初次激活服务
        UserError,//用户信息错误
        Connected,//已认证
        ConnectedAnd0,//已认证 套餐流量 0
        ConnectedLess100,//套餐余量不足
        FlowRemind,//流量提醒
        NotConnect,//未认证
        Def,//未定
        ICCIDAndIMEICheckFailed,//ICCID 与 IMEI 校验失败
        NetworkProtocol,//必须使用联通或电信卡 
        ActiveSuccess,//激活成功
        None,//无状态
        Fail,//失败
        ConnectFail,//连接失败
        Success,//成功
        Normal,//正常
        Protocol,//显示网络服务协议
        InitComplete,//初始化完成
        UserWeiHu,//用户维护
        LiuLiangRemind,//流量提醒
        FlowOff,//流量关闭
        FlowLimit,//流量达到上限
        Connecting,//正在连接
        二次充值推荐关闭//二次充值推荐关闭
    }

    
}
