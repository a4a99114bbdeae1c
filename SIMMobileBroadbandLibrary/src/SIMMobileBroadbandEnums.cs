/*
 * Enumerations the library exposes for connection, readiness, radio state, network class and
 * connect results. None assigns explicit values, so members are numbered from 0 in declaration
 * order. Inserting a member renumbers every one after it.
 */
namespace SIMMobileBroadbandLibrary
{
    /// <summary>
    /// 连接状态
    /// </summary>
    public enum MBN_CONNECT_STATE
    {
        MBN_CONNECT_STATE_NONE,
        MBN_CONNECT_STATE_ACTIVATED,
        MBN_CONNECT_STATE_ACTIVATING,
        MBN_CONNECT_STATE_DEACTIVATED,
        MBN_CONNECT_STATE_DEACTIVATING
    }

    /// <summary>
    /// 设备就绪状态
    /// </summary>
    public enum MBN_READY_DER_STATE
    {
        /// <summary>
        /// OFF is 0, so a default MBN_READY_DER_STATE reads as off.
        /// </summary>
        MBN_READY_DER_STATE_OFF,
        MBN_READY_DER_STATE_INITIALIZED,
        MBN_READY_DER_STATE_SIM_NOT_INSERTED,
        MBN_READY_DER_STATE_BAD_SIM,
        MBN_READY_DER_STATE_FAILURE,
        MBN_READY_DER_STATE_NOT_ACTIVATED,
        MBN_READY_DER_STATE_DEVICE_LOCKED,
        MBN_READY_DER_STATE_DEVICE_BLOCKED
    }

    /// <summary>
    /// 无线电状态
    /// </summary>
    public enum MBN_RADIO_STATE
    {
        /// <summary>
        /// ConnectionRadioEventsSink maps only the API's MBN_RADIO_ON to ON_STATE and everything
        /// else to OFF_STATE.
        /// </summary>
        MBN_RADIO_OFF_STATE,
        MBN_RADIO_ON_STATE
    }

    /// <summary>
    /// 网络制式
    /// </summary>
    public enum MBN_SIGNAL_DATA_CLASS
    {
        /// <summary>
        /// These values are sequential, 0 to 14, not bit flags like Microsoft.MBN's MBN_DATA_CLASS,
        /// so a value from that API cannot simply be cast to this enum.
        /// </summary>
        MBN_SIGNAL_DATA_CLASS_NONE,
        MBN_SIGNAL_DATA_CLASS_GPRS,
        MBN_SIGNAL_DATA_CLASS_EDGE,
        MBN_SIGNAL_DATA_CLASS_UMTS,
        MBN_SIGNAL_DATA_CLASS_HSDPA,
        MBN_SIGNAL_DATA_CLASS_HSUPA,
        MBN_SIGNAL_DATA_CLASS_LTE,
        MBN_SIGNAL_DATA_CLASS_1XRTT,
        MBN_SIGNAL_DATA_CLASS_1XEVDO,
        MBN_SIGNAL_DATA_CLASS_1XEVDO_REVA,
        MBN_SIGNAL_DATA_CLASS_1XEVDV,
        MBN_SIGNAL_DATA_CLASS_3XRTT,
        MBN_SIGNAL_DATA_CLASS_1XEVDO_REVB,
        MBN_SIGNAL_DATA_CLASS_UMB,
        MBN_SIGNAL_DATA_CLASS_CUSTOM
    }

    /// <summary>
    /// 连接结果：ERROR_OK 为成功；ConnectNet 的异常码，以及连接前检查设备得到的错误码
    /// </summary>
    public enum MBN_CONNECT_ERROR_CODE
    {
        /// <summary>
        /// ERROR_OK is 0, so an unassigned MBN_CONNECT_ERROR_CODE means success.
        /// </summary>
        ERROR_OK,
        ERROR_DEFAULT,
        REGDB_E_CLASSNOTREG,
        ERROR_BAD_PROFILE,
        ERROR_NOT_FOUND,
        ERROR_SERVICE_NOT_ACTIVE,
        ERROR_NOT_READY,
        ERROR_DEV_NOT_EXIST,
        ERROR_NOT_SIM,
        /// <summary>
        /// The SIMMobileBroadbandLibrary_ codes come from the library's own checks rather than from
        /// a failed ConnectNet call, as ApnHelper.ConnectAPN does for SIM and device states.
        /// </summary>
        SIMMobileBroadbandLibrary_MBN_NOT_SUPPORTED,
        SIMMobileBroadbandLibrary_MBN_NO_DEVICE_SUPPORT,
        SIMMobileBroadbandLibrary_MBN_SIM_NOT_INSERTED,
        SIMMobileBroadbandLibrary_MBN_BAD_SIM,
        SIMMobileBroadbandLibrary_MBN_READ_FAILURE,
        SIMMobileBroadbandLibrary_MBN_INITIALIZE_FAILURE,
        SIMMobileBroadbandLibrary_MBN_SET_FAILURE
    }
}
