// Stand-in for the Windows Mobile Broadband API (the Microsoft.MBN COM interop, shipped only with
// the Windows SDK): the enums, structs and interfaces that SIMMobileBroadbandLibrary calls, and no
// others. The objects behind them are in MbnModem.cs, backed by one simulated modem.
namespace Microsoft.MBN
{
    public enum MBN_READY_STATE
    {
        MBN_READY_STATE_OFF,
        MBN_READY_STATE_INITIALIZED,
        MBN_READY_STATE_SIM_NOT_INSERTED,
        MBN_READY_STATE_BAD_SIM,
        MBN_READY_STATE_FAILURE,
        MBN_READY_STATE_NOT_ACTIVATED,
        MBN_READY_STATE_DEVICE_LOCKED,
        MBN_READY_STATE_DEVICE_BLOCKED
    }

    public enum MBN_ACTIVATION_STATE
    {
        MBN_ACTIVATION_STATE_NONE,
        MBN_ACTIVATION_STATE_ACTIVATED,
        MBN_ACTIVATION_STATE_ACTIVATING,
        MBN_ACTIVATION_STATE_DEACTIVATED,
        MBN_ACTIVATION_STATE_DEACTIVATING
    }

    /// <summary>
    /// This stub's only member, MBN_CONNECTION_MODE_TMP_PROFILE, gets the value 0; in the Windows
    /// API MBN_CONNECTION_MODE_PROFILE is 0 and TMP_PROFILE is 1, and PROFILE is not defined here.
    /// </summary>
    public enum MBN_CONNECTION_MODE
    {
        MBN_CONNECTION_MODE_TMP_PROFILE
    }

    public enum MBN_RADIO
    {
        MBN_RADIO_OFF,
        MBN_RADIO_ON
    }

    public enum MBN_DATA_CLASS : uint
    {
        MBN_DATA_CLASS_NONE = 0,
        MBN_DATA_CLASS_GPRS = 0x1,
        MBN_DATA_CLASS_EDGE = 0x2,
        MBN_DATA_CLASS_UMTS = 0x4,
        MBN_DATA_CLASS_HSDPA = 0x8,
        MBN_DATA_CLASS_HSUPA = 0x10,
        MBN_DATA_CLASS_LTE = 0x20,
        MBN_DATA_CLASS_1XRTT = 0x10000,
        MBN_DATA_CLASS_1XEVDO = 0x20000,
        MBN_DATA_CLASS_1XEVDO_REVA = 0x40000,
        MBN_DATA_CLASS_1XEVDV = 0x80000,
        MBN_DATA_CLASS_3XRTT = 0x100000,
        MBN_DATA_CLASS_1XEVDO_REVB = 0x200000,
        MBN_DATA_CLASS_UMB = 0x400000,
        MBN_DATA_CLASS_CUSTOM = 0x80000000
    }

    /// <summary>
    /// Holds only deviceID; the Windows struct also carries fields such as the data classes,
    /// manufacturer, model and firmware information.
    /// </summary>
    public struct MBN_INTERFACE_CAPS
    {
        public string deviceID;
    }

    /// <summary>
    /// Holds only providerName; the Windows struct also has providerID, providerState and
    /// dataClass.
    /// </summary>
    public struct MBN_PROVIDER
    {
        public string providerName;
    }

    public interface IConnectionPoint
    {
        void Advise(object pUnkSink, out uint pdwCookie);
        void Unadvise(uint dwCookie);
    }

    public interface IConnectionPointContainer
    {
        void FindConnectionPoint(ref System.Guid riid, out IConnectionPoint ppCP);
    }

    public interface IMbnInterfaceManager
    {
        IMbnInterface[] GetInterfaces();
    }

    /// <summary>
    /// Declares no members, while the Windows interface has GetConnection and GetConnections.
    /// </summary>
    public interface IMbnConnectionManager
    {
    }

    public interface IMbnConnectionProfileManager
    {
        IMbnConnectionProfile GetConnectionProfile(IMbnInterface mbnInterface, string profileName);
        IMbnConnectionProfile[] GetConnectionProfiles(IMbnInterface mbnInterface);
        void CreateConnectionProfile(string xmlProfile);
    }

    public interface IMbnConnectionProfile
    {
        string GetProfileXmlData();
        void UpdateProfile(string strProfile);
        void Delete();
    }

    public interface IMbnInterface
    {
        IMbnConnection GetConnection();
        IMbnSubscriberInformation GetSubscriberInformation();
        MBN_READY_STATE GetReadyState();
        MBN_INTERFACE_CAPS GetInterfaceCapability();
        MBN_PROVIDER GetHomeProvider();
    }

    public interface IMbnSubscriberInformation
    {
        string SubscriberID { get; }
        string SimIccID { get; }
    }

    public interface IMbnConnection
    {
        void GetConnectionState(out MBN_ACTIVATION_STATE ConnectionState, out string ProfileName);
        void Connect(MBN_CONNECTION_MODE connectionMode, string strProfile, out uint requestID);
        void Disconnect(out uint requestID);
    }

    public interface IMbnSignal
    {
        uint GetSignalStrength();
    }

    public interface IMbnRegistration
    {
        uint GetCurrentDataClass();
    }

    public interface IMbnRadio
    {
        MBN_RADIO SoftwareRadioState { get; }
        MBN_RADIO HardwareRadioState { get; }
        void SetSoftwareRadioState(MBN_RADIO radioState, out uint requestID);
    }

    public interface IMbnConnectionEvents
    {
        void OnConnectComplete(IMbnConnection newConnection, uint requestID, int status);
        void OnDisconnectComplete(IMbnConnection newConnection, uint requestID, int status);
        void OnConnectStateChange(IMbnConnection newConnection);
        void OnVoiceCallStateChange(IMbnConnection newConnection);
    }

    public interface IMbnConnectionProfileEvents
    {
        void OnProfileUpdate(IMbnConnectionProfile newProfile);
    }

    public interface IMbnConnectionProfileManagerEvents
    {
        void OnConnectionProfileArrival(IMbnConnectionProfile newConnectionProfile);
        void OnConnectionProfileRemoval(IMbnConnectionProfile oldConnectionProfile);
    }

    public interface IMbnInterfaceManagerEvents
    {
        void OnInterfaceArrival(IMbnInterface newInterface);
        void OnInterfaceRemoval(IMbnInterface oldInterface);
    }

    public interface IMbnSignalEvents
    {
        void OnSignalStateChange(IMbnSignal newInterface);
    }

    public interface IMbnRegistrationEvents
    {
        void OnPacketServiceStateChange(IMbnRegistration newInterface);
        void OnRegisterModeAvailable(IMbnRegistration newInterface);
        void OnRegisterStateChange(IMbnRegistration newInterface);
        void OnSetRegisterModeComplete(IMbnRegistration newInterface, uint requestID, int status);
    }

    public interface IMbnInterfaceEvents
    {
        void OnEmergencyModeChange(IMbnInterface newInterface);
        void OnHomeProviderAvailable(IMbnInterface newInterface);
        void OnInterfaceCapabilityAvailable(IMbnInterface newInterface);
        void OnPreferredProvidersChange(IMbnInterface newInterface);
        void OnReadyStateChange(IMbnInterface newInterface);
        void OnScanNetworkComplete(IMbnInterface newInterface, uint requestID, int status);
        void OnSetPreferredProvidersComplete(IMbnInterface newInterface, uint requestID, int status);
        void OnSubscriberInformationChange(IMbnInterface newInterface);
    }

    public interface IMbnRadioEvents
    {
        void OnRadioStateChange(IMbnRadio newInterface);
        void OnSetSoftwareRadioStateComplete(IMbnRadio newInterface, uint requestID, int status);
    }
}
