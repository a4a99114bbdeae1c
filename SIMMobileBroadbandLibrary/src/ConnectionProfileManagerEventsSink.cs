/*
 * Forwards connection profile arrival and removal notifications from the profile manager to two
 * parameterless delegate fields. The profile objects are dropped, so a subscriber must enumerate
 * the profiles again to see which one changed. Unlike the interface manager sink, nothing here is
 * logged through SIMLog.
 */
using System;
using Microsoft.MBN;


namespace SIMMobileBroadbandLibrary
{
    class ConnectionProfileManagerEventsSink : IMbnConnectionProfileManagerEvents
    {
        #region 申明

        #region 定义委托，用于通知系统
        //通知上层连接配置文件新增成功
        public delegate void ConnectionProfileArrival();
        public ConnectionProfileArrival ConnectionProfileArrivalCallBack;

        //通知上层连接配置文件被移除
        public delegate void ConnectionProfileRemoval();
        public ConnectionProfileRemoval ConnectionProfileRemovalCallBack;

        #endregion

        #endregion

        #region 构造与析构
        public ConnectionProfileManagerEventsSink()
        { }

        ~ConnectionProfileManagerEventsSink()
        { }

        #endregion

        #region 方法

        //连接配置文件到达，摘要数据已下载
        public void OnConnectionProfileArrival(IMbnConnectionProfile newConnectionProfile)
        {
            // A null field skips only the call; the console line below is still written.
            if(ConnectionProfileArrivalCallBack != null)
                ConnectionProfileArrivalCallBack();

            Console.WriteLine("OnConnectionProfileArrival");
        }

        //连接配置文件指定的接口再也不可用
        public void OnConnectionProfileRemoval(IMbnConnectionProfile oldConnectionProfile)
        {
            if(ConnectionProfileRemovalCallBack != null)
                ConnectionProfileRemovalCallBack();

            Console.WriteLine("OnConnectionProfileRemoval");
        }
        #endregion
    }
}
