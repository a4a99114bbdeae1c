/*
 * Forwards signal strength changes from the Windows Mobile Broadband API to
 * SignalStateChangeCallBack as an int.
 */
using System;
using Microsoft.MBN;


namespace SIMMobileBroadbandLibrary
{
    class ConnectionSignalEventsSink : IMbnSignalEvents
    {
        #region 申明

        #region 定义委托，用于通知系统
        //信号强度发生变化
        public delegate void SignalStateChange(int SignalStrength);
        public SignalStateChange SignalStateChangeCallBack;
        #endregion

        #endregion

        #region 构造与析构
        public ConnectionSignalEventsSink()
        { }

        ~ConnectionSignalEventsSink()
        { }

        #endregion

        #region 方法

        //信号状态更改
        public void OnSignalStateChange(IMbnSignal newInterface)
        {
            if(SignalStateChangeCallBack != null)
            {
                // Strength is queried only when a subscriber is set, so with none the COM object
                // is not touched. The unsigned value is cast to int before forwarding.
                int status = (int)newInterface.GetSignalStrength();
                SignalStateChangeCallBack(status);
            }
            
            Console.WriteLine("OnSignalStateChange");
        }
        #endregion
    }
}
