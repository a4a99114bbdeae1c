/*
 * Sink for the Mobile Broadband API's radio events. Once advised on the radio connection point, it
 * turns each radio-state change or set-radio completion into the library's MBN_RADIO_STATE. It
 * then passes that state to the matching callback, if one is set. The completion handler also
 * writes a line to SIMLog.
 */
using System;
using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    class ConnectionRadioEventsSink : IMbnRadioEvents
    {
        #region 申明

        #region 定义委托，用于通知系统
        //无线电状态更改
        public delegate void RadioStateChange(MBN_RADIO_STATE RadioState);
        /// <summary>
        /// Callbacks are plain delegate fields, so assigning one replaces any earlier handler.
        /// </summary>
        public RadioStateChange RadioStateChangeCallBack;

        //设置软件无线电状态完成
        public delegate void SetSoftwareRadioStateComplete(MBN_RADIO_STATE RadioState);
        public SetSoftwareRadioStateComplete SetSoftwareRadioStateCompleteCallBack;
        #endregion

        #endregion

        #region 构造与析构
        public ConnectionRadioEventsSink()
        { }

        ~ConnectionRadioEventsSink()
        { }

        #endregion

        #region 方法

        //无线电状态更改
        public void OnRadioStateChange(IMbnRadio newInterface)
        {
            if (RadioStateChangeCallBack != null)
                RadioStateChangeCallBack(ToRadioState(newInterface.SoftwareRadioState));

            Console.WriteLine("OnRadioStateChange");
        }

        //设置软件无线电状态完成
        public void OnSetSoftwareRadioStateComplete(IMbnRadio newInterface, uint requestID, int status)
        {
            SIMLog.Log("OnSetSoftwareRadioStateComplete");
            // The callback gets the state read back from the interface; requestID and status are
            // not passed on.
            if (SetSoftwareRadioStateCompleteCallBack != null)
                SetSoftwareRadioStateCompleteCallBack(ToRadioState(newInterface.SoftwareRadioState));

            Console.WriteLine("OnSetSoftwareRadioStateComplete");
        }

        private static MBN_RADIO_STATE ToRadioState(MBN_RADIO radio)
        {
            // Only MBN_RADIO_ON maps to on; any other value, including an undefined one, reports
            // off.
            return radio == MBN_RADIO.MBN_RADIO_ON ? MBN_RADIO_STATE.MBN_RADIO_ON_STATE : MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;
        }
        #endregion
    }
}
