/*
 * Forwards a profile update notification to ProfileUpdateCallBack without the profile object, so a
 * subscriber only learns that a profile changed and must read it again itself. The console line is
 * written whether or not a subscriber is set.
 */
using System;
using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    class ConnectionProfileEventsSink : IMbnConnectionProfileEvents
    {
        #region 申明

        public delegate void ProfileUpdate();
        public ProfileUpdate ProfileUpdateCallBack;

        #endregion

        #region 构造与析构
        public ConnectionProfileEventsSink()
        { }

        ~ConnectionProfileEventsSink()
        { }

        #endregion

        #region 方法

        //完整配置文件已下载
        public void OnProfileUpdate(IMbnConnectionProfile newProfile)
        {
            if (ProfileUpdateCallBack != null)
                ProfileUpdateCallBack();

            Console.WriteLine("OnProfileUpdate");
        }
        #endregion
    }
}
