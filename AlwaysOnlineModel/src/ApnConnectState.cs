/*
 * States of the APN link, including in-progress connect and disconnect.
 */
namespace AlwaysOnline.Model
{
    public enum ApnConnectState
    {
        Def,
        APN_Connect,
        APN_DisConnect,
        NotConnected,//未连接
        OnConnecting,//正在连接
        OnDisConnecting//正在断开

    }


    
}
