/*
 * Receives registration notifications from the Windows Mobile Broadband API. On a packet service
 * state change, it reads the current data class from the registration object and translates it
 * into the library's MBN_SIGNAL_DATA_CLASS. It passes the result to SignalClassChangeCallBack,
 * which is how subscribers learn the current network type. The register mode, register state and
 * set-register-mode completion handlers only write their own name to the console.
 */
using System;
using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    class ConnectionRegistrationEventsSink : IMbnRegistrationEvents
    {
        #region 申明

        #region 定义委托，用于通知系统
        //通知上层设备当前网络类型
        public delegate void SignalClassChange(MBN_SIGNAL_DATA_CLASS SignalClass);
        /// <summary>
        /// Receives one translated data class per packet service change, computed at the moment the
        /// handler runs.
        /// </summary>
        public SignalClassChange SignalClassChangeCallBack;
        #endregion

        #endregion

        #region 构造与析构
        public ConnectionRegistrationEventsSink()
        { }

        ~ConnectionRegistrationEventsSink()
        { }

        #endregion

        #region 方法

        //通知PS附和状态已发生变化
        public void OnPacketServiceStateChange(IMbnRegistration newInterface)
        {
            // Starts at NONE, so any value that equals none of the fifteen cases below falls to
            // the default branch and is reported as NONE.
            MBN_SIGNAL_DATA_CLASS SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_NONE;

            // GetCurrentDataClass returns an unsigned number, which is cast to MBN_DATA_CLASS. The
            // switch compares the whole value, so it must equal exactly one member. In the Windows
            // API these members are bit flags. A value with two bits set, such as HSDPA together
            // with HSUPA, therefore matches no case and is reported as NONE.
            var currentDataClass = (MBN_DATA_CLASS)newInterface.GetCurrentDataClass();
            // Each case maps to the MBN_SIGNAL_DATA_CLASS member with the same suffix; for
            // example, MBN_DATA_CLASS_LTE becomes MBN_SIGNAL_DATA_CLASS_LTE. The braces around
            // each case only scope its statements.
            switch(currentDataClass)
            {
                case MBN_DATA_CLASS.MBN_DATA_CLASS_NONE:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_NONE;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_GPRS:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_GPRS;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_EDGE:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_EDGE;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_UMTS:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_UMTS;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_HSDPA:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSDPA;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_LTE:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_LTE;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_HSUPA:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSUPA;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_1XRTT:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XRTT;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDO:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDO;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDO_REVA:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDO_REVA;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDV:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDV;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_3XRTT:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_3XRTT;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDO_REVB:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDO_REVB;
                        break;
                    }
                case MBN_DATA_CLASS.MBN_DATA_CLASS_UMB:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_UMB;
                        break;
                    }
                // CUSTOM is passed through as its own value rather than being folded into NONE.
                case MBN_DATA_CLASS.MBN_DATA_CLASS_CUSTOM:
                    {
                        SignalClass = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_CUSTOM;
                        break;
                    }
                default:
                    break;
            }

            // The class is computed even with no subscriber, and a null field skips only the call.
            // There is no try/catch, so a failing query leaves the handler before the callback and
            // console line.
            if (SignalClassChangeCallBack != null)
                SignalClassChangeCallBack(SignalClass);

            Console.WriteLine("OnPacketServiceStateChange");
        }

        //网络服务类型资料有效
        public void OnRegisterModeAvailable(IMbnRegistration newInterface)
        {
            // Only prints; the registration object is not queried here.
            Console.WriteLine("OnRegisterModeAvailable");
        }

        //本地网络注册状态已发生变化
        public void OnRegisterStateChange(IMbnRegistration newInterface)
        {
            Console.WriteLine("OnRegisterStateChange");
        }

        //完成本地网络注册模式设置
        public void OnSetRegisterModeComplete(IMbnRegistration newInterface, uint requestID, int status)
        {
            // Only prints; requestID and status are discarded, so no subscriber hears of this
            // completion.
            Console.WriteLine("OnSetRegisterModeComplete");
        }
        #endregion
    }
}
