/*
 * Receives notifications about a Mobile Broadband device interface from the Windows COM API. Only
 * the ready-state notification does more than print: it reads the interface's current ready state
 * and translates it into the library's MBN_READY_DER_STATE. It then passes the result to
 * ReadyStateChangeCallBack. Every other handler here only writes its own name to the console, and
 * its interface, requestID and status arguments go no further. Unlike the connection sink, nothing
 * here logs through SIMLog or catches exceptions.
 */
using System;
using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    class ConnectionInterfaceEventsSink : IMbnInterfaceEvents
    {
        #region 申明

        #region 定义委托，用于通知系统
        //紧急呼叫面模式
        public delegate void EmergencyModeChange(IMbnInterface newInterface);
        public EmergencyModeChange EmergencyModeChangeCallBack;

        //家庭网域提供商
        public delegate void HomeProviderAvailable(IMbnInterface newInterface);
        public HomeProviderAvailable HomeProviderAvailableCallBack;

        //接口特性可用性
        public delegate void InterfaceCapabilityAvailable(IMbnInterface newInterface);
        public InterfaceCapabilityAvailable InterfaceCapabilityAvailableCallBack;

        //网域优先网络服务合作伙伴
        public delegate void PreferredProvidersChange(IMbnInterface newInterface);
        public PreferredProvidersChange PreferredProvidersChangeCallBack;

        //设备当前状态
        public delegate void ReadyStateChange(MBN_READY_DER_STATE DERstate);
        /// <summary>
        /// Receives a translated ready state rather than the interface object, so subscribers do
        /// not touch COM to learn the device state.
        /// </summary>
        public ReadyStateChange ReadyStateChangeCallBack;

        //扫描网络完成
        public delegate void ScanNetworkComplete(IMbnInterface newInterface, uint requestID, int status);
        public ScanNetworkComplete ScanNetworkCompleteCallBack;

        //设置首选网域合作伙伴完成
        public delegate void SetPreferredProvidersComplete(IMbnInterface newInterface, uint requestID, int status);
        public SetPreferredProvidersComplete SetPreferredProvidersCompleteCallBack;

        //订阅服务器信息变更完成
        public delegate void SubscriberInformationChange(IMbnInterface newInterface);
        public SubscriberInformationChange SubscriberInformationChangeCallBack;

        #endregion

        #endregion

        #region 构造与析构
        public ConnectionInterfaceEventsSink()
        { }

        ~ConnectionInterfaceEventsSink()
        { }

        #endregion

        #region 方法

        //紧急模式更改
        public void OnEmergencyModeChange(IMbnInterface newInterface)
        {
            // Only prints; the interface argument is not read.
            Console.WriteLine("OnEmergencyModeChange");
        }

        //归属网络运营商已建立
        public void OnHomeProviderAvailable(IMbnInterface newInterface)
        {
            Console.WriteLine("OnHomeProviderAvailable");
        }

        //报告所有的接口功能的变化
        public void OnInterfaceCapabilityAvailable(IMbnInterface newInterface)
        {
            Console.WriteLine("OnInterfaceCapabilityAvailable");
        }

        //网域优先网络服务合作伙伴
        public void OnPreferredProvidersChange(IMbnInterface newInterface)
        {
            Console.WriteLine("OnPreferredProvidersChange");
        }

        //设备当前状态
        public void OnReadyStateChange(IMbnInterface newInterface)
        {
            // Defaults to OFF, so a ready state outside the eight listed cases reaches the default
            // branch and is reported as OFF.
            MBN_READY_DER_STATE status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_OFF;

            // The state is read from the interface when the handler runs, not taken from the
            // notification. Each case maps by name; for example, MBN_READY_STATE_SIM_NOT_INSERTED
            // becomes MBN_READY_DER_STATE_SIM_NOT_INSERTED. If GetReadyState throws, the exception
            // leaves the handler before any callback or console line.
            switch (newInterface.GetReadyState())
            {
                case MBN_READY_STATE.MBN_READY_STATE_OFF:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_OFF;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_INITIALIZED:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_INITIALIZED;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_SIM_NOT_INSERTED:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_SIM_NOT_INSERTED;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_BAD_SIM:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_BAD_SIM;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_FAILURE:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_FAILURE;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_NOT_ACTIVATED:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_NOT_ACTIVATED;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_DEVICE_LOCKED:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_DEVICE_LOCKED;
                    break;
                case MBN_READY_STATE.MBN_READY_STATE_DEVICE_BLOCKED:
                    status = MBN_READY_DER_STATE.MBN_READY_DER_STATE_DEVICE_BLOCKED;
                    break;
                default:
                    break;
            }

            // With no subscriber, the state is still read and translated but then dropped; the
            // console line is written either way.
            if (ReadyStateChangeCallBack != null)
                ReadyStateChangeCallBack(status);

            Console.WriteLine("OnReadyStateChange");
        }

        //扫描网络完成
        public void OnScanNetworkComplete(IMbnInterface newInterface, uint requestID, int status)
        {
            // Only prints; requestID and status are not checked or forwarded.
            Console.WriteLine("OnScanNetworkComplete");
        }

        //设置首选网域合作伙伴完成
        public void OnSetPreferredProvidersComplete(IMbnInterface newInterface, uint requestID, int status)
        {
            Console.WriteLine("OnSetPreferredProvidersComplete");
        }

        //订阅服务器信息变更完成
        public void OnSubscriberInformationChange(IMbnInterface newInterface)
        {
            Console.WriteLine("OnSubscriberInformationChange");
        }
        #endregion
    }
}
