/*
 * Thin wrapper over one SIMMobileBroadbandObject. It reports modem readiness, IMEI, ICCID and APN
 * connection state, and connects or disconnects an APN. The object is initialized in the
 * constructor, which later calls rely on. ConnectAPN reads the device ready state first and calls
 * ConnectNet only when the device is initialized, turning other states into connection error
 * codes.
 */
using AlwaysOnline.Model;
using SIMMobileBroadbandLibrary;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 4G模块和APN连接的操作类，封装 SIMMobileBroadbandLibrary
    /// </summary>
    public class ApnHelper
    {
        public SIMMobileBroadbandObject simMobileBroadbandObject = new SIMMobileBroadbandObject();

        /// <summary>
        /// 初始化库并注册事件，连接与断开完成的回调由此触发
        /// </summary>
        public ApnHelper()
        {
            simMobileBroadbandObject.SIMMobileBroadbandInitialize();
        }

        /// <summary>
        /// 检查设备是否就绪（有卡且已初始化）
        /// </summary>
        public bool CheckoutDeviceReadyState()
        {
            // Any other state, such as no SIM, a locked device or read failure, gives false.
            return simMobileBroadbandObject.GetDeviceReadyState() == MBN_READY_DER_STATE.MBN_READY_DER_STATE_INITIALIZED;
        }

        public string GetIMEI()
        {
            return simMobileBroadbandObject.GetCapabilityIMEI();
        }

        public string GetICCID()
        {
            return simMobileBroadbandObject.GetSubscriberInformationICCID();
        }

        /// <summary>
        /// APN是否已连接
        /// </summary>
        public bool APNIsConnect()
        {
            // Only ACTIVATED counts: while a connect is still ACTIVATING this returns false.
            return simMobileBroadbandObject.ConnectState() == MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATED;
        }

        /// <summary>
        /// 连接APN，先检查设备状态：无卡、坏卡、无设备时返回对应错误码而不连接
        /// </summary>
        public MBN_CONNECT_ERROR_CODE ConnectAPN(ApnInfo apn)
        {
            switch (simMobileBroadbandObject.GetDeviceReadyState())
            {
                case MBN_READY_DER_STATE.MBN_READY_DER_STATE_INITIALIZED:
                    // The profile name and APN string go to ConnectNet, and its result code is
                    // returned unchanged.
                    return simMobileBroadbandObject.ConnectNet(apn.Name, apn.APN);
                case MBN_READY_DER_STATE.MBN_READY_DER_STATE_SIM_NOT_INSERTED:
                    return MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_SIM_NOT_INSERTED;
                case MBN_READY_DER_STATE.MBN_READY_DER_STATE_BAD_SIM:
                    return MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_BAD_SIM;
                case MBN_READY_DER_STATE.MBN_READY_DER_STATE_NOT_ACTIVATED:
                    //读取设备状态失败时也返回此状态
                    return MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_NO_DEVICE_SUPPORT;
                // OFF, FAILURE, DEVICE_LOCKED, DEVICE_BLOCKED and any undefined value all end up
                // here.
                default:
                    return MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_INITIALIZE_FAILURE;
            }
        }

        /// <summary>
        /// 断开APN
        /// </summary>
        public bool DisconnectAPN()
        {
            return simMobileBroadbandObject.DisconnectNet();
        }
    }
}
