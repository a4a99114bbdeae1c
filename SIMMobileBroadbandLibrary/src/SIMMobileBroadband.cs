/*
 * Wraps the Windows Mobile Broadband COM API around the first mobile broadband interface the
 * system reports. A caller first runs SIMMobileBroadbandInitialize, which subscribes eight COM
 * event sinks and forwards each sink event to one of the public callback fields. Afterwards the
 * caller may run SIMMobileBroadbandUnInitialize to cancel those subscriptions. The query and
 * command methods do not depend on that setup: each one builds fresh managers, takes element 0 of
 * the interface list, catches every exception, logs it through ParseExceptionCode and returns a
 * neutral value. Profile creation, update and connection each build XML profile text and retry
 * once with a second, extended layout if the first attempt throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    /// <summary>
    /// Holds two kinds of state. The first is the public callbacks, which the caller assigns and
    /// which are read each time an event fires. The second is the COM subscription bookkeeping that
    /// Initialize fills in and UnInitialize and the finalizer read. Only ConstructProfileXml reads
    /// one of the cached COM objects; each public method works from its own fresh locals. An
    /// instance with no callbacks set still works for every query; events are then received but
    /// dropped.
    /// </summary>
    class SIMMobileBroadband
    {
        /// <summary>
        /// 连接成功回调函数
        /// </summary>
        /// <param name="status">连接状态，保留</param>
        public delegate void ConnectComplete(int status);
        /// <summary>
        /// 连接成功回调函数
        /// </summary>
        public ConnectComplete ConnectCompleteCallBack;

        /// <summary>
        /// 连接状态改变回调函数
        /// </summary>
        /// <param name="status">连接状态，保留</param>
        public delegate void ConnectStateChange(MBN_CONNECT_STATE status);
        /// <summary>
        /// 连接状态改变回调函数
        /// </summary>
        public ConnectStateChange ConnectStateChangeCallBack;

        /// <summary>
        /// 断开成功回调函数
        /// </summary>
        /// <param name="status">保留</param>
        public delegate void DisconnectComplete(int status);
        /// <summary>
        /// 断开成功回调函数
        /// </summary>
        public DisconnectComplete DisconnectCompleteCallBack;

        /// <summary>
        /// 语音通话状态改变回调函数
        /// </summary>
        /// <param name="newConnection">测试暂时保留</param>
        public delegate void VoiceCallStateChange(IMbnConnection newConnection);
        /// <summary>
        /// 语音通话状态改变回调函数
        /// </summary>
        public VoiceCallStateChange VoiceCallStateChangeCallBack;

        /// <summary>
        /// 网络配置信息参数更新回调函数
        /// </summary>
        public delegate void ProfileUpdate();
        /// <summary>
        /// 网络配置信息参数更新回调函数
        /// </summary>
        public ProfileUpdate ProfileUpdateCallBack;

        /// <summary>
        /// 网络配置信息参数改变回调函数
        /// </summary>
        public delegate void ConnectionProfileArrival();
        /// <summary>
        /// 网络配置信息参数改变回调函数
        /// </summary>
        public ConnectionProfileArrival ConnectionProfileArrivalCallBack;

        /// <summary>
        /// 网络配置信息参数删除回调函数
        /// </summary>
        public delegate void ConnectionProfileRemoval();
        /// <summary>
        /// 网络配置信息参数删除回调函数
        /// </summary>
        public ConnectionProfileRemoval ConnectionProfileRemovalCallBack;

        /// <summary>
        /// 网络设备接口变化回调函数
        /// </summary>
        public delegate void DeviceInterfaceArrival();
        /// <summary>
        /// 网络设备接口变化回调函数
        /// </summary>
        public DeviceInterfaceArrival DeviceInterfaceArrivalCallBack;

        /// <summary>
        /// 网络设备接口变化回调函数
        /// </summary>
        public delegate void DeviceInterfaceRemoval();
        /// <summary>
        /// 网络设备接口变化回调函数
        /// </summary>
        public DeviceInterfaceRemoval DeviceInterfaceRemovalCallBack;

        /// <summary>
        /// 网络信号质量改变回调函数
        /// </summary>
        /// <param name="SignalStrength">信号值</param>
        public delegate void SignalStateChange(int SignalStrength);
        /// <summary>
        /// 网络信号质量改变回调函数
        /// </summary>
        public SignalStateChange SignalStateChangeCallBack;

        /// <summary>
        /// 网络信号类型改变回调函数
        /// </summary>
        /// <param name="SignalClass">信号类型</param>
        public delegate void SignalClassChange(MBN_SIGNAL_DATA_CLASS SignalClass);
        /// <summary>
        /// 网络信号类型改变回调函数
        /// </summary>
        public SignalClassChange SignalClassChangeCallBack;

        /// <summary>
        /// 网络设备开关状态改变回调函数
        /// </summary>
        /// <param name="DERstate">设备开关状态</param>
        public delegate void ReadyStateChange(MBN_READY_DER_STATE DERstate);
        /// <summary>
        /// 网络设备开关状态改变回调函数
        /// </summary>
        public ReadyStateChange ReadyStateChangeCallBack;

        /// <summary>
        /// 网络设备连接状态改变回调函数
        /// </summary>
        /// <param name="RadioState">连接状态</param>
        public delegate void RadioStateChange(MBN_RADIO_STATE RadioState);
        /// <summary>
        /// 网络设备连接状态改变回调函数
        /// </summary>
        public RadioStateChange RadioStateChangeCallBack;

        /// <summary>
        /// 设置网络设备连接状态成功回调函数
        /// </summary>
        /// <param name="RadioState">连接状态</param>
        public delegate void SetSoftwareRadioStateComplete(MBN_RADIO_STATE RadioState);
        /// <summary>
        /// 设置网络设备连接状态成功回调函数
        /// </summary>
        public SetSoftwareRadioStateComplete SetSoftwareRadioStateCompleteCallBack;

        /// <summary>
        /// Cached COM objects filled in by SIMMobileBroadbandInitialize. Most public methods
        /// declare locals with the same names, and those locals hide these fields, so changing a
        /// field here does not affect them.
        /// </summary>
        private MbnInterfaceManager mbnInfMgr = null;
        private IMbnInterfaceManager mbnInfMgrInterface = null;
        /// <summary>
        /// Interface list cached by Initialize. Only element 0 is ever used. ConstructProfileXml
        /// reads this field directly, so that method needs a successful Initialize first; otherwise
        /// the field is null and the method throws.
        /// </summary>
        private IMbnInterface[] mobileInterfaces = null;
        /// <summary>
        /// Written by GetSubscriberInformationICCID and GetSubscriberInformationIMSI on every call.
        /// It holds whichever subscriber object was fetched last.
        /// </summary>
        private IMbnSubscriberInformation subInfo = null;
        private IMbnConnectionProfile mbnConnProfileInterfaces = null;
        private IMbnConnectionProfile[] mbnConnProfileInterfacesList = null;
        private MbnConnectionProfileManager mbnConnProfileMgr = null;
        private IMbnConnectionProfileManager mbnConnProfileMgrInterface = null;
        private IMbnConnection mMbnConnection = null;
        private IMbnSignal signalDetails = null;
        private IMbnRegistration registration = null;
        private MbnConnectionManager mbnConnMgr = null;
        private IMbnConnectionManager conMgr = null;

        /// <summary>
        /// One connection-point container per event kind. The Connection container is the
        /// connection manager. ConnectionProfile and ConnectionProfileManager both use the profile
        /// manager object. The other five all use the interface manager.
        /// </summary>
        private IConnectionPointContainer icpc = null;
        private IConnectionPointContainer icpcProfile = null;
        private IConnectionPointContainer icpcProfileManager = null;
        private IConnectionPointContainer icpcInterfaceManager = null;
        private IConnectionPointContainer icpcSignal = null;
        private IConnectionPointContainer icpcRegistration = null;
        private IConnectionPointContainer icpcInterface = null;
        private IConnectionPointContainer icpcRadio = null;

        /// <summary>
        /// Interface identifiers of the eight event interfaces. Initialize takes them from the
        /// interop types' GUID attributes and passes them by ref to FindConnectionPoint, which is
        /// why they are fields and not constants.
        /// </summary>
        private Guid IID_IMbnConnectionEvents;
        private Guid IID_IMbnConnectionProfileEvents;
        private Guid IID_IMbnConnectionProfileManagerEvents;
        private Guid IID_IMbnInterfaceManagerEvents;
        private Guid IID_IMbnSignalEvents;
        private Guid IID_IMbnRegistrationEvents;
        private Guid IID_IMbnInterfaceEvents;
        private Guid IID_IMbnRadioEvents;

        /// <summary>
        /// Connection points returned by FindConnectionPoint. Each one is paired with the sink and
        /// cookie of the same event kind below. UnInitialize and the finalizer call Unadvise on
        /// them in the same fixed order.
        /// </summary>
        private IConnectionPoint ConnectionEvents = null;
        private IConnectionPoint ConnectionProfileEvents = null;
        private IConnectionPoint ConnectionProfileManagerEvents = null;
        private IConnectionPoint ConnectionInterfaceManagerEvents = null;
        private IConnectionPoint ConnectionSignalEvents = null;
        private IConnectionPoint ConnectionRegistrationEvents = null;
        private IConnectionPoint ConnectionInterfaceEvents = null;
        private IConnectionPoint ConnectionRadioEvents = null;
        /// <summary>
        /// Sink objects registered with Advise. The class keeps references to them so each sink
        /// stays reachable while the COM side holds it, and so Initialize can hook its own
        /// forwarding lambdas onto the sinks' callbacks.
        /// </summary>
        private ConnectionEventsSink connEvtsSink = null;
        private ConnectionProfileEventsSink connProfileEvtsSink = null;
        private ConnectionProfileManagerEventsSink connProfileManagerEvtsSink = null;
        private ConnectionInterfaceManagerEventsSink connInterfaceManagerEvtsSink = null;
        private ConnectionSignalEventsSink connSignalEvtsSink = null;
        private ConnectionRegistrationEventsSink connRegistrationEvtsSink = null;
        private ConnectionInterfaceEventsSink connInterfaceEvtsSink = null;
        private ConnectionRadioEventsSink connRadioEvtsSink = null;
        /// <summary>
        /// Advise cookies. Each stays 0 until its Advise call succeeds, and the matching Unadvise
        /// must receive the same cookie to cancel that exact subscription.
        /// </summary>
        private uint cookieConnectionEvents = 0;
        private uint cookieConnectionProfileEvents = 0;
        private uint cookieConnectionProfileManagerEvents = 0;
        private uint cookieConnectionInterfaceManagerEvents = 0;
        private uint cookieConnectionSignalEvents = 0;
        private uint cookieConnectionRegistrationEvents = 0;
        private uint cookieConnectionInterfaceEvents = 0;
        private uint cookieConnectionRadioEvents = 0;
        

        /// <summary>
        /// 构造函数
        /// </summary>
        public SIMMobileBroadband()
        {

        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~SIMMobileBroadband()
        {
            // Cancels the event subscriptions when the object is finalized. Any exception stops
            // the sequence and is swallowed. For example, if Initialize never reached a given
            // step, that connection point field is still null; the call on it throws, and the
            // subscriptions listed after it are left untouched.
            try
            {
                // Runs in the same order as the Advise calls in Initialize and as the calls in
                // SIMMobileBroadbandUnInitialize. Keep all three in step when adding or removing
                // an event kind.
                ConnectionEvents.Unadvise(cookieConnectionEvents);
                ConnectionProfileEvents.Unadvise(cookieConnectionProfileEvents);
                ConnectionProfileManagerEvents.Unadvise(cookieConnectionProfileManagerEvents);
                ConnectionInterfaceManagerEvents.Unadvise(cookieConnectionInterfaceManagerEvents);
                ConnectionSignalEvents.Unadvise(cookieConnectionSignalEvents);
                ConnectionRegistrationEvents.Unadvise(cookieConnectionRegistrationEvents);
                ConnectionInterfaceEvents.Unadvise(cookieConnectionInterfaceEvents);
                ConnectionRadioEvents.Unadvise(cookieConnectionRadioEvents);
            }

            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public bool SIMMobileBroadbandInitialize()
        {
            // Sets up every cached object and all eight event subscriptions in one pass. It
            // returns true only when every step has run. A failure at any step jumps to the catch,
            // so later subscriptions are never made.
            try
            {
                SIMLog.Log("SIMMobileBroadbandInitialize Begin");

                // Creating the interop classes instantiates the COM objects. If the broadband
                // service class is not registered, this throws, and ParseExceptionCode logs the
                // 0x80040154 case.
                mbnInfMgr = new MbnInterfaceManager();
                mbnConnMgr = new MbnConnectionManager();
                conMgr = mbnConnMgr as IMbnConnectionManager;

                mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                mbnConnProfileMgr = new MbnConnectionProfileManager();

                // The interface list comes from the manager. The following lines index element 0,
                // so an empty array throws IndexOutOfRangeException here and Initialize returns
                // false.
                mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                // Caches the connection, signal and registration views of the first interface. The
                // `as` casts give null if that COM object does not expose the interface, and the
                // fields then stay null without an error.
                mMbnConnection = mobileInterfaces[0].GetConnection();

                signalDetails = mobileInterfaces[0] as IMbnSignal;

                registration = mobileInterfaces[0] as IMbnRegistration;

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnConnectionEvents");

                // The connection manager's interop class also implements
                // IConnectionPointContainer. That lets it be used directly as the container for
                // connection events.
                icpc = mbnConnMgr;
                // typeof(...).GUID reads the IID declared on the interop interface.
                // FindConnectionPoint uses it to pick the matching outgoing interface of the
                // container.
                IID_IMbnConnectionEvents = typeof(IMbnConnectionEvents).GUID;
                icpc.FindConnectionPoint(ref IID_IMbnConnectionEvents, out ConnectionEvents);
                connEvtsSink = new ConnectionEventsSink();
                // Advise registers the sink with COM and returns the cookie that Unadvise needs
                // later. The lambdas below are attached to the sink afterwards, so the sink object
                // already exists before COM can call it.
                ConnectionEvents.Advise(connEvtsSink, out cookieConnectionEvents);
                // Each forwarding lambda reads the public callback field when the event arrives,
                // not when Initialize runs. A caller can therefore assign or replace callbacks at
                // any time. While a field is null, its events are dropped by the null check.
                connEvtsSink.ConnectCompleteCallBack += (status) =>
                {
                    if (this.ConnectCompleteCallBack != null)
                    {
                        this.ConnectCompleteCallBack(status);
                    }
                };
                // Forwards changes of the activation state. The sink hands over an
                // MBN_CONNECT_STATE value, and that value is passed through unchanged.
                connEvtsSink.ConnectStateChangeCallBack += (state) =>
                {
                    if (this.ConnectStateChangeCallBack != null)
                    {
                        this.ConnectStateChangeCallBack(state);
                    }
                };
                connEvtsSink.DisconnectCompleteCallBack += (state) =>
                {
                    if (this.DisconnectCompleteCallBack != null)
                    {
                        this.DisconnectCompleteCallBack(state);
                    }
                };
                // Passes the IMbnConnection object from the sink straight through to the caller's
                // callback, without wrapping it.
                connEvtsSink.VoiceCallStateChangeCallBack += (state) =>
                {
                    if (this.VoiceCallStateChangeCallBack != null)
                    {
                        this.VoiceCallStateChangeCallBack(state);
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnConnectionProfileEvents");

                // The profile manager is cast to a container. If the object did not support
                // IConnectionPointContainer, the cast would give null, and the next call would
                // throw into the catch.
                icpcProfile = mbnConnProfileMgrInterface as IConnectionPointContainer;
                IID_IMbnConnectionProfileEvents = typeof(IMbnConnectionProfileEvents).GUID;
                icpcProfile.FindConnectionPoint(ref IID_IMbnConnectionProfileEvents, out ConnectionProfileEvents);
                connProfileEvtsSink = new ConnectionProfileEventsSink();
                ConnectionProfileEvents.Advise(connProfileEvtsSink, out cookieConnectionProfileEvents);
                connProfileEvtsSink.ProfileUpdateCallBack += () =>
                {
                    if (this.ProfileUpdateCallBack != null)
                    {
                        this.ProfileUpdateCallBack();
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnConnectionProfileManagerEvents");

                // Uses the same profile manager object as the profile-events block. Only the IID
                // differs, and that selects a different connection point on the same container.
                icpcProfileManager = mbnConnProfileMgrInterface as IConnectionPointContainer;
                IID_IMbnConnectionProfileManagerEvents = typeof(IMbnConnectionProfileManagerEvents).GUID;
                icpcProfileManager.FindConnectionPoint(ref IID_IMbnConnectionProfileManagerEvents, out ConnectionProfileManagerEvents);
                connProfileManagerEvtsSink = new ConnectionProfileManagerEventsSink();
                ConnectionProfileManagerEvents.Advise(connProfileManagerEvtsSink, out cookieConnectionProfileManagerEvents);
                connProfileManagerEvtsSink.ConnectionProfileArrivalCallBack += () =>
                {
                    if (this.ConnectionProfileArrivalCallBack != null)
                    {
                        this.ConnectionProfileArrivalCallBack();
                    }
                };
                connProfileManagerEvtsSink.ConnectionProfileRemovalCallBack += () =>
                {
                    if (this.ConnectionProfileRemovalCallBack != null)
                    {
                        this.ConnectionProfileRemovalCallBack();
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnInterfaceManagerEvents");

                // The interface manager is the container for five of the eight event kinds:
                // interface manager, signal, registration, interface and radio. Each kind gets its
                // own IID, connection point, sink and cookie.
                icpcInterfaceManager = mbnInfMgr;
                IID_IMbnInterfaceManagerEvents = typeof(IMbnInterfaceManagerEvents).GUID;
                icpcInterfaceManager.FindConnectionPoint(ref IID_IMbnInterfaceManagerEvents, out ConnectionInterfaceManagerEvents);
                connInterfaceManagerEvtsSink = new ConnectionInterfaceManagerEventsSink();
                ConnectionInterfaceManagerEvents.Advise(connInterfaceManagerEvtsSink, out cookieConnectionInterfaceManagerEvents);
                connInterfaceManagerEvtsSink.DeviceInterfaceArrivalCallBack += () =>
                {
                    if (this.DeviceInterfaceArrivalCallBack != null)
                    {
                        this.DeviceInterfaceArrivalCallBack();
                    }
                };
                connInterfaceManagerEvtsSink.DeviceInterfaceRemovalCallBack += () =>
                {
                    if (this.DeviceInterfaceRemovalCallBack != null)
                    {
                        this.DeviceInterfaceRemovalCallBack();
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnSignalEvents");

                // Signal events come from the interface manager, not from a single interface. The
                // forwarded strength value is whatever integer the sink delivers.
                icpcSignal = mbnInfMgr;
                IID_IMbnSignalEvents = typeof(IMbnSignalEvents).GUID;
                icpcSignal.FindConnectionPoint(ref IID_IMbnSignalEvents, out ConnectionSignalEvents);
                connSignalEvtsSink = new ConnectionSignalEventsSink();
                ConnectionSignalEvents.Advise(connSignalEvtsSink, out cookieConnectionSignalEvents);
                connSignalEvtsSink.SignalStateChangeCallBack += (SignalStrength) =>
                {
                    if (this.SignalStateChangeCallBack != null)
                    {
                        this.SignalStateChangeCallBack(SignalStrength);
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnRegistrationEvents");

                // Registration events are forwarded only as data-class changes, through
                // SignalClassChangeCallBack. No other registration callback is wired here.
                icpcRegistration = mbnInfMgr;
                IID_IMbnRegistrationEvents = typeof(IMbnRegistrationEvents).GUID;
                icpcRegistration.FindConnectionPoint(ref IID_IMbnRegistrationEvents, out ConnectionRegistrationEvents);
                connRegistrationEvtsSink = new ConnectionRegistrationEventsSink();
                ConnectionRegistrationEvents.Advise(connRegistrationEvtsSink, out cookieConnectionRegistrationEvents);
                connRegistrationEvtsSink.SignalClassChangeCallBack += (SignalClass) =>
                {
                    if (this.SignalClassChangeCallBack != null)
                    {
                        this.SignalClassChangeCallBack(SignalClass);
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnInterfaceEvents");

                // Interface events are forwarded only as ready-state changes, reported with the
                // sink's MBN_READY_DER_STATE value.
                icpcInterface = mbnInfMgr;
                IID_IMbnInterfaceEvents = typeof(IMbnInterfaceEvents).GUID;
                icpcInterface.FindConnectionPoint(ref IID_IMbnInterfaceEvents, out ConnectionInterfaceEvents);
                connInterfaceEvtsSink = new ConnectionInterfaceEventsSink();
                ConnectionInterfaceEvents.Advise(connInterfaceEvtsSink, out cookieConnectionInterfaceEvents);
                connInterfaceEvtsSink.ReadyStateChangeCallBack += (DERstate) =>
                {
                    if (this.ReadyStateChangeCallBack != null)
                    {
                        this.ReadyStateChangeCallBack(DERstate);
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize IMbnRadioEvents");

                // Radio events have two forwarded callbacks. One covers state changes. The other
                // covers completion of a SetSoftwareRadioState request, such as the one
                // SetSoftwareRadioStateDev sends.
                icpcRadio = mbnInfMgr;
                IID_IMbnRadioEvents = typeof(IMbnRadioEvents).GUID;
                icpcRadio.FindConnectionPoint(ref IID_IMbnRadioEvents, out ConnectionRadioEvents);
                connRadioEvtsSink = new ConnectionRadioEventsSink();
                ConnectionRadioEvents.Advise(connRadioEvtsSink, out cookieConnectionRadioEvents);
                connRadioEvtsSink.RadioStateChangeCallBack += (RadioState) =>
                {
                    if (this.RadioStateChangeCallBack != null)
                    {
                        this.RadioStateChangeCallBack(RadioState);
                    }
                };
                connRadioEvtsSink.SetSoftwareRadioStateCompleteCallBack += (RadioState) =>
                {
                    if (this.SetSoftwareRadioStateCompleteCallBack != null)
                    {
                        this.SetSoftwareRadioStateCompleteCallBack(RadioState);
                    }
                };

                SIMLog.Log("SIMMobileBroadbandInitialize End");

                // Reaching this line means every FindConnectionPoint and Advise call returned
                // without throwing, so all eight cookies are filled in.
                return true;
            }

            catch (Exception e)
            {
                // Subscriptions made before the failing step stay registered, and their cookies
                // stay in the fields. Fields for later steps stay null or 0.
                SIMLog.Log("SIMMobileBroadbandInitialize Exception");
                ParseExceptionCode(e);

                return false;
            }
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public bool SIMMobileBroadbandUnInitialize()
        {
            // Cancels the eight subscriptions in the same order that Initialize made them. It
            // returns true only if every Unadvise call returned.
            try
            {
                SIMLog.Log("SIMMobileBroadbandUnInitialize Begin");

                // If Initialize failed partway, the first null connection point throws here. The
                // method then returns false, and any later subscriptions are not touched.
                ConnectionEvents.Unadvise(cookieConnectionEvents);
                ConnectionProfileEvents.Unadvise(cookieConnectionProfileEvents);
                ConnectionProfileManagerEvents.Unadvise(cookieConnectionProfileManagerEvents);
                ConnectionInterfaceManagerEvents.Unadvise(cookieConnectionInterfaceManagerEvents);
                ConnectionSignalEvents.Unadvise(cookieConnectionSignalEvents);
                ConnectionRegistrationEvents.Unadvise(cookieConnectionRegistrationEvents);
                ConnectionInterfaceEvents.Unadvise(cookieConnectionInterfaceEvents);
                ConnectionRadioEvents.Unadvise(cookieConnectionRadioEvents);

                SIMLog.Log("SIMMobileBroadbandUnInitialize End");

                return true;
            }

            catch (Exception e)
            {
                SIMLog.Log("SIMMobileBroadbandUnInitialize Exception");
                ParseExceptionCode(e);

                return false;
            }
        }

        /// <summary>
        /// 获取移动宽带激活状态
        /// </summary>
        /// <returns>MBN_READY_DER_STATE</returns>
        public MBN_READY_DER_STATE GetDeviceReadyState()
        {
            // Reads the ready state of the first interface and translates it into the library's
            // own enum, one case at a time.
            try
            {
                SIMLog.Log("GetDeviceReadyState Begin");

                // Starting value. A ready state with no case below, for example a value added to
                // the platform enum, is reported as OFF.
                MBN_READY_DER_STATE readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_OFF;

                // A fresh manager on each call means the method does not depend on Initialize. It
                // also sees the interface list as it is right now, not as it was cached.
                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("GetDeviceReadyState Initialize");
                SIMLog.Log("GetDeviceReadyState ......");

                // Each MBN_READY_STATE member maps to the MBN_READY_DER_STATE member with the same
                // suffix. For example, MBN_READY_STATE_SIM_NOT_INSERTED becomes
                // MBN_READY_DER_STATE_SIM_NOT_INSERTED.
                switch (mobileInterfaces[0].GetReadyState())
                {
                    case MBN_READY_STATE.MBN_READY_STATE_OFF:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_OFF;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_INITIALIZED:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_INITIALIZED;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_SIM_NOT_INSERTED:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_SIM_NOT_INSERTED;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_BAD_SIM:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_BAD_SIM;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_FAILURE:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_FAILURE;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_NOT_ACTIVATED:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_NOT_ACTIVATED;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_DEVICE_LOCKED:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_DEVICE_LOCKED;
                        break;
                    case MBN_READY_STATE.MBN_READY_STATE_DEVICE_BLOCKED:
                        readyDerState = MBN_READY_DER_STATE.MBN_READY_DER_STATE_DEVICE_BLOCKED;
                        break;
                }

                SIMLog.Log("GetDeviceReadyState State = " + readyDerState.ToString());
                SIMLog.Log("GetDeviceReadyState End");

                return readyDerState;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetDeviceReadyState Exception");
                ParseExceptionCode(e);

                // On any failure the result is NOT_ACTIVATED. A caller cannot tell a failed query
                // from a device that really reports that state.
                return MBN_READY_DER_STATE.MBN_READY_DER_STATE_NOT_ACTIVATED;
            }
        }

        /// <summary>
        /// 获取SIM的ICCID
        /// </summary>
        /// <returns>SIM的ICCID</returns>
        public string GetSubscriberInformationICCID()
        {
            // Returns the SIM's ICCID after two adjustments controlled by a config file. It
            // returns an empty string if anything along the way throws.
            try
            {
                SIMLog.Log("GetSubscriberInformationICCID Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("GetSubscriberInformationICCID Initialize");
                SIMLog.Log("GetSubscriberInformationICCID ......");

                // Stores the subscriber object in the shared field as well as using it here.
                // GetSubscriberInformationIMSI overwrites the same field.
                subInfo = mobileInterfaces[0].GetSubscriberInformation();              

                // The config file is resolved against the application base directory and read on
                // every call. Editing the file therefore takes effect at the next call, with no
                // restart.
                string strConfigFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Resources\\Config\\SIMMobileBroadbandLibraryConfig.xml";
                // If the loaded object is not a ConfigurationInfo, the `as` cast gives null.
                // Reading IsTwentyBit then throws, and the method returns an empty string.
                ConfigurationInfo mConfigurationInfo = XmlHelper.ReadFromXmlPath<ConfigurationInfo>(strConfigFilePath) as ConfigurationInfo;

                string strICCID = "";
                // With IsTwentyBit true, the ICCID is returned at full length. Otherwise the last
                // character is cut. For example, a 20-character value becomes its first 19
                // characters.
                if (mConfigurationInfo.IsTwentyBit)
                {
                    strICCID = subInfo.SimIccID;
                }
                else
                {
                    // Substring(0, Length - 1) needs at least one character. An empty SimIccID
                    // gives a length of -1, which throws, and the method returns an empty string.
                    strICCID = subInfo.SimIccID.Substring(0, subInfo.SimIccID.Length - 1);
                }
                // Runs after the trimming, so it also applies to 20-character values. Every '#'
                // becomes 'B'. For example, "12#4" becomes "12B4".
                strICCID = strICCID.Replace("#", "B");

                SIMLog.Log("GetSubscriberInformationICCID IccID = " + strICCID);
                SIMLog.Log("GetSubscriberInformationICCID End");

                return strICCID;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetSubscriberInformationICCID Exception");
                ParseExceptionCode(e);

                // An empty string marks failure. Callers should treat "" as "no ICCID available".
                return "";
            }
        }

        /// <summary>
        /// 获取SIM的IMSI
        /// </summary>
        /// <returns>IMSI</returns>
        public string GetSubscriberInformationIMSI()
        {
            // Returns the subscriber ID exactly as the device reports it, with none of the
            // trimming or character replacement done for the ICCID.
            try
            {
                SIMLog.Log("GetSubscriberInformationIMSI Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("GetSubscriberInformationIMSI Initialize");
                SIMLog.Log("GetSubscriberInformationIMSI ......");

                // Overwrites the shared subInfo field, just as the ICCID getter does.
                subInfo = mobileInterfaces[0].GetSubscriberInformation();

                string strIMSI = subInfo.SubscriberID;

                SIMLog.Log("GetSubscriberInformationIMSI IMSI = " + strIMSI);
                SIMLog.Log("GetSubscriberInformationIMSI End");

                return strIMSI;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetSubscriberInformationIMSI Exception");
                ParseExceptionCode(e);

                return "";
            }
        }

        /// <summary>
        /// 获取IMEI
        /// </summary>
        /// <returns>IMEI</returns>
        public string GetCapabilityIMEI()
        {
            // Reads the device identifier from the first interface's capability record. No other
            // capability field is used.
            try
            {
                SIMLog.Log("GetCapabilityIMEI Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("GetCapabilityIMEI Initialize");
                SIMLog.Log("GetCapabilityIMEI ......");

                // MBN_INTERFACE_CAPS is a struct. The deviceID string is read from it here and
                // returned as is.
                MBN_INTERFACE_CAPS infCaps = mobileInterfaces[0].GetInterfaceCapability();

                SIMLog.Log("GetCapabilityIMEI IMEI = " + infCaps.deviceID);
                SIMLog.Log("GetCapabilityIMEI End");

                return infCaps.deviceID;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetCapabilityIMEI Exception");
                ParseExceptionCode(e);

                // Failure gives an empty string, the same convention the other string getters
                // follow.
                return "";
            }

        }

        /// <summary>
        /// 获取正在使用的Profile
        /// </summary>
        /// <returns>XML内容</returns>
        public string GetConnectionProfileApply()
        {
            // Finds the name of the profile currently in use on the first interface, then returns
            // that stored profile's XML.
            try
            {
                SIMLog.Log("GetConnectionProfileApply Begin");
                
                // The document is used only to check that the returned profile text is
                // well-formed. Setting XmlResolver to null stops LoadXml from fetching any
                // external resource the text refers to.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;
            
                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnConnection pMbnConnection = mobileInterfaces[0].GetConnection();

                SIMLog.Log("GetConnectionProfileApply Initialize");

                MBN_ACTIVATION_STATE state;
                string profileName;

                // A single call returns both the activation state and the name of the profile tied
                // to the connection. Only the name is used here.
                pMbnConnection.GetConnectionState(out state, out profileName);

                SIMLog.Log("GetConnectionProfileApply ProfileName = " + profileName);

                MbnConnectionProfileManager mbnConnProfileMgr = new MbnConnectionProfileManager();

                IMbnConnectionProfileManager mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                // The profile is looked up by that name on the same interface. A failing COM
                // lookup surfaces as an exception and leads to an empty string.
                IMbnConnectionProfile mbnConnProfileInterfaces = mbnConnProfileMgrInterface.GetConnectionProfile(mobileInterfaces[0], profileName);

                SIMLog.Log("GetConnectionProfileApply ......");

                String profileXml = mbnConnProfileInterfaces.GetProfileXmlData();
                // LoadXml throws on malformed text. Malformed profile XML therefore yields ""
                // instead of being returned.
                xmlDoc.LoadXml(profileXml);

                SIMLog.Log("GetConnectionProfileApply End");

                return profileXml;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetConnectionProfileApply Exception");
                ParseExceptionCode(e);

                return "";
            }
        }

        /// <summary>
        /// 获取指定的Profile信息
        /// </summary>
        /// <param name="ProfileName">Profile名字</param>
        public string GetConnectionProfileAPN(string ProfileName)
        {
            // Returns the XML of the stored profile with the given name. The same well-formedness
            // check as GetConnectionProfileApply is applied.
            try
            {
                SIMLog.Log("GetConnectionProfileAPN Begin");

                if (string.IsNullOrEmpty(ProfileName))
                {
                    // A null or empty name is replaced with a fixed default profile name.
                    // CreateConnectionProfileNew, UpdateConnectionProfileNew,
                    // DeleteConnectionProfile and ConnectNet use the same default, so they all
                    // target one profile unless the caller passes a name.
                    ProfileName = "中国联通CU-GSM";
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("GetConnectionProfileAPN Initialize");
                SIMLog.Log("GetConnectionProfileAPN ProfileName = " + ProfileName);
                
                MbnConnectionProfileManager mbnConnProfileMgr = new MbnConnectionProfileManager();

                IMbnConnectionProfileManager mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                IMbnConnectionProfile mbnConnProfileInterfaces = mbnConnProfileMgrInterface.GetConnectionProfile(mobileInterfaces[0], ProfileName);

                SIMLog.Log("GetConnectionProfileAPN ......");

                String profileXml = mbnConnProfileInterfaces.GetProfileXmlData();
                xmlDoc.LoadXml(profileXml);

                SIMLog.Log("GetConnectionProfileAPN End");

                return profileXml;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetConnectionProfileAPN Exception");
                ParseExceptionCode(e);

                return "";
            }
        }

        /// <summary>
        /// 获取Profile信息列表
        /// </summary>
        public List<string> GetConnectionProfileAPNList()
        {
            // Collects the XML of every stored profile for the first interface, in the order the
            // profile manager returns them.
            try
            {
                SIMLog.Log("GetConnectionProfileAPNList Begin");

                List<string> profileXmlList = new List<string>();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                MbnConnectionProfileManager mbnConnProfileMgr = new MbnConnectionProfileManager();

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("GetConnectionProfileAPNList Initialize");

                IMbnConnectionProfileManager mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                // Returns every profile bound to that interface. An empty array leaves the loop
                // idle, and an empty list is returned.
                IMbnConnectionProfile[] mbnConnProfileInterfacesList = mbnConnProfileMgrInterface.GetConnectionProfiles(mobileInterfaces[0]);

                SIMLog.Log("GetConnectionProfileAPNList ......");

                // One XmlDocument is reused for every profile. Each LoadXml call replaces the
                // previous content, so it serves only as a per-item well-formedness check.
                foreach (IMbnConnectionProfile mbnConnProfileInterfaces in mbnConnProfileInterfacesList)
                {
                    String profileXml = mbnConnProfileInterfaces.GetProfileXmlData();
                    // If any single profile fails to parse, the whole method jumps to the catch.
                    // The profiles already collected are thrown away.
                    xmlDoc.LoadXml(profileXml);
                    profileXmlList.Add(profileXml);
                }

                SIMLog.Log("GetConnectionProfileAPNList End");

                return profileXmlList;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetConnectionProfileAPNList Exception");
                ParseExceptionCode(e);

                // On failure the result is null, not an empty list. A caller therefore has to
                // check for null and for zero items separately.
                return null;
            }
        }

        /// <summary>
        /// 创建ConnectionProfile
        /// </summary>
        /// <param name="ProfileName">Profile名字</param>
        /// <param name="strAPN">Profile的APN</param>
        /// <returns>成功或者失败</returns>
        public bool CreateConnectionProfileNew(string ProfileName,string strAPN)
        {
            // Creates a stored profile from the SIM's subscriber ID, ICCID and home provider plus
            // the given APN. It tries two XML layouts in turn.
            try
            {
                SIMLog.Log("CreateConnectionProfileNew Begin");

                if (string.IsNullOrEmpty(ProfileName))
                {
                    ProfileName = "中国联通CU-GSM";
                }

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                // The subscriber information and home provider are read from the device right now,
                // so the profile is always built for the SIM that is currently inserted.
                IMbnSubscriberInformation mSubInfo = mobileInterfaces[0].GetSubscriberInformation();

                MBN_PROVIDER mProvider = mobileInterfaces[0].GetHomeProvider();

                // The raw ICCID is used here, without the trimming or '#' replacement that
                // GetSubscriberInformationICCID applies.
                string strICCID = mSubInfo.SimIccID;

                SIMLog.Log("CreateConnectionProfileNew Initialize");

                // First layout: the basic profile element with manual connection mode, plus a
                // display-provider element in a second namespace. {0} is the name, {1} the
                // subscriber ID, {2} the ICCID, {3} and {5} the provider name, and {4} the APN.
                string profileXml_v1 = @"<?xml version=""1.0""?>
                                                    <MBNProfile xmlns=""http://www.microsoft.com/networking/WWAN/profile/v1"">
	                                                <Name>{0}</Name>
	                                                <IsDefault>true</IsDefault>
	                                                <ProfileCreationType>UserProvisioned</ProfileCreationType>
	                                                <SubscriberID>{1}</SubscriberID>
	                                                <SimIccID>{2}</SimIccID>
	                                                <HomeProviderName>{3}</HomeProviderName>
	                                                <ConnectionMode>manual</ConnectionMode>
	                                                <Context>
		                                                <AccessString>{4}</AccessString>
		                                                <Compression>DISABLE</Compression>
		                                                <AuthProtocol>NONE</AuthProtocol>
	                                                </Context>
	                                                <DisplayProviderName xmlns=""http://www.microsoft.com/networking/WWAN/profile/v2"">{5}</DisplayProviderName>
                                                    </MBNProfile>";

                // Values are inserted without XML escaping. The name, APN and provider name must
                // therefore contain no markup characters such as '<' or '&', or the profile text
                // will be malformed.
                string profileXml = string.Format(profileXml_v1, ProfileName, mSubInfo.SubscriberID, strICCID, mProvider.providerName, strAPN, mProvider.providerName);

                //SimIccID 有问题导致不能创建Profile，但是还不至于失败
                string profileXml_v1_backup = @"<?xml version=""1.0""?>
                                            <MBNProfileExt xmlns=""http://www.microsoft.com/networking/WWAN/profile/v4"">
	                                        <Name>{0}</Name>
	                                        <IsDefault>true</IsDefault>
	                                        <ProfileCreationType>UserProvisioned</ProfileCreationType>
	                                        <SubscriberID>{1}</SubscriberID>
	                                        <SimIccID>{2}</SimIccID>
	                                        <HomeProviderName>{3}</HomeProviderName>
	                                        <ConnectionMode>auto</ConnectionMode>
	                                        <Context>
		                                        <AccessString>{4}</AccessString>
		                                        <Compression>DISABLE</Compression>
		                                        <AuthProtocol>NONE</AuthProtocol>
	                                        </Context>
	                                        <PurposeGroups>
		                                        <PurposeGroupGuid>{5}</PurposeGroupGuid>
	                                        </PurposeGroups>
	                                        <AdminEnable>true</AdminEnable>
	                                        <AdminRoamControl>AllRoamAllowed</AdminRoamControl>
	                                        <IsExclusiveToOther>true</IsExclusiveToOther>
                                            </MBNProfileExt>";

                // Second layout: the extended profile element with auto connection mode, admin
                // flags and one purpose-group GUID. That GUID is the fixed braced string passed as
                // {5}. The other fields are the same as in the first layout.
                string profileXml_v1_backup1 = string.Format(profileXml_v1_backup, ProfileName, mSubInfo.SubscriberID, strICCID, mProvider.providerName, strAPN, "{3E5545D2-5146-4DC8-A198-33F1C657515F}");

                SIMLog.Log("CreateConnectionProfileNew Name = " + ProfileName
                    + " SubscriberID = " + mSubInfo.SubscriberID
                    + " SimIccID = " + strICCID
                    + " APN = " + strAPN
                    + " HomeProviderName = " + mProvider.providerName);

                MbnConnectionProfileManager mbnConnProfileMgr = new MbnConnectionProfileManager();

                IMbnConnectionProfileManager mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                // The first layout is tried. Any exception from it triggers one attempt with the
                // extended layout. If that attempt also throws, the outer catch returns false.
                try
                {
                    SIMLog.Log("CreateConnectionProfileNew ......");
                    mbnConnProfileMgrInterface.CreateConnectionProfile(profileXml);
                }

                catch (Exception e)
                {
                    SIMLog.Log("CreateConnectionProfileNew Retry ......");
                    mbnConnProfileMgrInterface.CreateConnectionProfile(profileXml_v1_backup1); 
                }

                SIMLog.Log("CreateConnectionProfileNew End");

                // True means one of the two CreateConnectionProfile calls returned without
                // throwing. The log does not record which layout succeeded.
                return true;
            }

            catch (Exception e)
            {
                SIMLog.Log("CreateConnectionProfileNew Exception");
                ParseExceptionCode(e);

                return false;
            }
        }
       
        /// <summary>
        /// 升级ConnectProfile
        /// </summary>
        /// <param name="ProfileName">Profile名字</param>
        /// <param name="strAPN">Profile的APN</param>
        /// <returns>成功或者失败</returns>
        public bool UpdateConnectionProfileNew(string ProfileName, string strAPN)
        {
            // Rewrites an existing stored profile with new XML. It uses the same two layouts and
            // the same fallback order as CreateConnectionProfileNew.
            try
            {
                SIMLog.Log("UpdateConnectionProfileNew Begin");

                if (string.IsNullOrEmpty(ProfileName))
                {
                    ProfileName = "中国联通CU-GSM";
                }

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                // Subscriber and provider data are read fresh, so the updated profile reflects the
                // SIM that is currently inserted.
                IMbnSubscriberInformation mSubInfo = mobileInterfaces[0].GetSubscriberInformation();

                MBN_PROVIDER mProvider = mobileInterfaces[0].GetHomeProvider();

                string strICCID = mSubInfo.SimIccID;

                SIMLog.Log("UpdateConnectionProfileNew Initialize");

                string profileXml_v1 = @"<?xml version=""1.0""?>
                                                    <MBNProfile xmlns=""http://www.microsoft.com/networking/WWAN/profile/v1"">
	                                                <Name>{0}</Name>
	                                                <IsDefault>true</IsDefault>
	                                                <ProfileCreationType>UserProvisioned</ProfileCreationType>
	                                                <SubscriberID>{1}</SubscriberID>
	                                                <SimIccID>{2}</SimIccID>
	                                                <HomeProviderName>{3}</HomeProviderName>
	                                                <ConnectionMode>manual</ConnectionMode>
	                                                <Context>
		                                                <AccessString>{4}</AccessString>
		                                                <Compression>DISABLE</Compression>
		                                                <AuthProtocol>NONE</AuthProtocol>
	                                                </Context>
	                                                <DisplayProviderName xmlns=""http://www.microsoft.com/networking/WWAN/profile/v2"">{5}</DisplayProviderName>
                                                    </MBNProfile>";

                // Filled with the same arguments, in the same order, as in
                // CreateConnectionProfileNew.
                string profileXml = string.Format(profileXml_v1, ProfileName, mSubInfo.SubscriberID, strICCID, mProvider.providerName, strAPN, mProvider.providerName);

                //SimIccID 有问题导致不能创建Profile，但是还不至于失败
                string profileXml_v1_backup = @"<?xml version=""1.0""?>
                                            <MBNProfileExt xmlns=""http://www.microsoft.com/networking/WWAN/profile/v4"">
	                                        <Name>{0}</Name>
	                                        <IsDefault>true</IsDefault>
	                                        <ProfileCreationType>UserProvisioned</ProfileCreationType>
	                                        <SubscriberID>{1}</SubscriberID>
	                                        <SimIccID>{2}</SimIccID>
	                                        <HomeProviderName>{3}</HomeProviderName>
	                                        <ConnectionMode>auto</ConnectionMode>
	                                        <Context>
		                                        <AccessString>{4}</AccessString>
		                                        <Compression>DISABLE</Compression>
		                                        <AuthProtocol>NONE</AuthProtocol>
	                                        </Context>
	                                        <PurposeGroups>
		                                        <PurposeGroupGuid>{5}</PurposeGroupGuid>
	                                        </PurposeGroups>
	                                        <AdminEnable>true</AdminEnable>
	                                        <AdminRoamControl>AllRoamAllowed</AdminRoamControl>
	                                        <IsExclusiveToOther>true</IsExclusiveToOther>
                                            </MBNProfileExt>";

                // The extended layout for the retry. It uses the same fixed purpose-group GUID as
                // profile creation.
                string profileXml_v1_backup1 = string.Format(profileXml_v1_backup, ProfileName, mSubInfo.SubscriberID, strICCID, mProvider.providerName, strAPN, "{3E5545D2-5146-4DC8-A198-33F1C657515F}");

                SIMLog.Log("UpdateConnectionProfileNew Name = " + ProfileName
                    + " SubscriberID = " + mSubInfo.SubscriberID
                    + " SimIccID = " + strICCID
                    + " APN = " + strAPN
                    + " HomeProviderName = " + mProvider.providerName);

                MbnConnectionProfileManager mbnConnProfileMgr = new MbnConnectionProfileManager();

                IMbnConnectionProfileManager mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                // The profile must already exist under this name. A failed lookup throws before
                // either update is tried, so the method returns false. Update never creates a
                // profile.
                IMbnConnectionProfile mbnConnProfileInterfaces = mbnConnProfileMgrInterface.GetConnectionProfile(mobileInterfaces[0], ProfileName);

                // The first layout is tried. If it throws, the extended layout is applied to the
                // same profile object. A second failure reaches the outer catch and returns false.
                try
                {
                    SIMLog.Log("UpdateConnectionProfileNew ......");
                    mbnConnProfileInterfaces.UpdateProfile(profileXml);
                }

                catch (Exception e)
                {
                    SIMLog.Log("UpdateConnectionProfileNew Retry......");
                    mbnConnProfileInterfaces.UpdateProfile(profileXml_v1_backup1);
                }

                return true;
            }

            catch (Exception e)
            {
                SIMLog.Log("UpdateConnectionProfileNew Exception");
                ParseExceptionCode(e);

                return false;
            }
        }

        /// <summary>
        /// 删除ConnectionProfile
        /// </summary>
        /// <param name="ProfileName">Profile名字</param>
        /// <returns>成功或者失败</returns>
        public bool DeleteConnectionProfile(string ProfileName)
        {
            // Deletes the stored profile with the given name, or with the default name when the
            // argument is null or empty.
            try
            {
                SIMLog.Log("DeleteConnectionProfile Begin");

                if (string.IsNullOrEmpty(ProfileName))
                {
                    ProfileName = "中国联通CU-GSM";
                }

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                SIMLog.Log("DeleteConnectionProfile Initialize");
                SIMLog.Log("DeleteConnectionProfile ProfileName = " + ProfileName);

                MbnConnectionProfileManager mbnConnProfileMgr = new MbnConnectionProfileManager();

                IMbnConnectionProfileManager mbnConnProfileMgrInterface = mbnConnProfileMgr as IMbnConnectionProfileManager;

                // Looks up the profile before deleting it. If no profile has that name, the lookup
                // throws and the method returns false.
                IMbnConnectionProfile mbnConnProfileInterfaces = mbnConnProfileMgrInterface.GetConnectionProfile(mobileInterfaces[0], ProfileName);

                SIMLog.Log("DeleteConnectionProfile ......");

                // Delete acts on the stored profile object just fetched. True is returned once the
                // call comes back without throwing.
                mbnConnProfileInterfaces.Delete();

                SIMLog.Log("DeleteConnectionProfile End");

                return true;
            }

            catch (Exception e)
            {
                SIMLog.Log("DeleteConnectionProfile Exception");
                ParseExceptionCode(e);

                return false;
            }
        }

        /// <summary>
        /// 构建Profile的XML文件
        /// </summary>
        /// <param name="Name">默认中国联通</param>
        /// <param name="IsDefault">默认true</param>
        /// <param name="ProfileCreationType">默认UserProvisioned</param>
        /// <param name="SubscriberID">IMSI</param>
        /// <param name="SimIccID">ICCID</param>
        /// <param name="HomeProviderName">默认CU-GSM</param>
        /// <param name="ConnectionMode">默认auto</param>
        /// <param name="AccessString">APN</param>
        /// <param name="Compression">默认DISABLE</param>
        /// <param name="AuthProtocol">默认NONE</param>
        /// <param name="PurposeGroupGuid">默认{3E5545D2-1137-4DC8-A198-33F1C657515F}</param>
        /// <param name="AdminEnable">默认true</param>
        /// <param name="AdminRoamControl">默认AllRoamAllowed</param>
        /// <param name="IsExclusiveToOther">默认true</param>
        /// <returns>XML文件内容</returns>
        private string ConstructProfileXml(string Name, string IsDefault, string ProfileCreationType, string SubscriberID, string SimIccID, string HomeProviderName, string ConnectionMode, string AccessString, string Compression, string AuthProtocol, string PurposeGroupGuid, string AdminEnable, string AdminRoamControl, string IsExclusiveToOther)
        {
            // Reads the cached mobileInterfaces field, not a fresh list. The method has no catch,
            // so if Initialize has not succeeded, the exception goes straight to the caller.
            MBN_PROVIDER mProvider = mobileInterfaces[0].GetHomeProvider();
            IMbnSubscriberInformation mSubInfo = mobileInterfaces[0].GetSubscriberInformation();

            // Every parameter except AccessString is overwritten with a fixed or device-derived
            // value. The output therefore depends only on AccessString and the current SIM.
            Name = "中国联通";
            IsDefault = "true";
            ProfileCreationType = "UserProvisioned";
            SubscriberID = mSubInfo.SubscriberID;
            SimIccID = mSubInfo.SimIccID;
            HomeProviderName = "CU-GSM";
            ConnectionMode = "auto";
            Compression = "DISABLE";
            AuthProtocol = "NODE";
            PurposeGroupGuid = "{3E5545D2-1137-4DC8-A198-33F1C657515F}";
            AdminEnable = "true";
            AdminRoamControl = "AllRoamAllowed";
            IsExclusiveToOther = "true";

            // Extended-layout template with fourteen placeholders, {0} through {13}. They are
            // filled in the exact order of the parameter list.
            string profileXml_v4 = @"<?xml version=""1.0""?>
                                            <MBNProfileExt xmlns=""http://www.microsoft.com/networking/WWAN/profile/v4"">
	                                        <Name>{0}</Name>
	                                        <IsDefault>{1}</IsDefault>
	                                        <ProfileCreationType>{2}</ProfileCreationType>
	                                        <SubscriberID>{3}</SubscriberID>
	                                        <SimIccID>{4}</SimIccID>
	                                        <HomeProviderName>{5}</HomeProviderName>
	                                        <ConnectionMode>{6}</ConnectionMode>
	                                        <Context>
		                                        <AccessString>{7}</AccessString>
		                                        <Compression>{8}</Compression>
		                                        <AuthProtocol>{9}</AuthProtocol>
	                                        </Context>
	                                        <PurposeGroups>
		                                        <PurposeGroupGuid>{10}</PurposeGroupGuid>
	                                        </PurposeGroups>
	                                        <AdminEnable>{11}</AdminEnable>
	                                        <AdminRoamControl>{12}</AdminRoamControl>
	                                        <IsExclusiveToOther>{13}</IsExclusiveToOther>
                                            </MBNProfileExt>";

            // The order of arguments here must match the placeholder numbers in the template.
            // Swapping two arguments would put values into the wrong elements without any error.
            string profileXml = string.Format(profileXml_v4, Name, IsDefault, ProfileCreationType, SubscriberID, SimIccID, HomeProviderName, ConnectionMode, AccessString, Compression, AuthProtocol, PurposeGroupGuid, AdminEnable, AdminRoamControl, IsExclusiveToOther);

            return profileXml;
        }

        /// <summary>
        /// 获取连接状态
        /// </summary>
        /// <returns>MBN_CONNECT_STATE</returns>
        public MBN_CONNECT_STATE ConnectState()
        {
            // Translates the activation state of the first interface's connection into
            // MBN_CONNECT_STATE. ConnectNet and DisconnectNet call it to decide whether to act.
            try
            {
                SIMLog.Log("ConnectState Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnConnection pMbnConnection = mobileInterfaces[0].GetConnection();

                SIMLog.Log("ConnectState Initialize");
                SIMLog.Log("ConnectState ......");

                // Starting value. An activation state with no case below is reported as NONE.
                MBN_CONNECT_STATE connectState = MBN_CONNECT_STATE.MBN_CONNECT_STATE_NONE;
                MBN_ACTIVATION_STATE state;
                string profileName;
                pMbnConnection.GetConnectionState(out state, out profileName);

                // Each MBN_ACTIVATION_STATE member maps to the MBN_CONNECT_STATE member with the
                // same suffix. For example, ACTIVATING becomes MBN_CONNECT_STATE_ACTIVATING.
                switch (state)
                {
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_NONE:
                        connectState = MBN_CONNECT_STATE.MBN_CONNECT_STATE_NONE;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED:
                        connectState = MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATED;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATING:
                        connectState = MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATING;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED:
                        connectState = MBN_CONNECT_STATE.MBN_CONNECT_STATE_DEACTIVATED;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATING:
                        connectState = MBN_CONNECT_STATE.MBN_CONNECT_STATE_DEACTIVATING;
                        break;
                }

                SIMLog.Log("ConnectState State = " + connectState.ToString());
                SIMLog.Log("ConnectState End");

                return connectState;
            }

            catch (Exception e)
            {
                SIMLog.Log("ConnectState Exception");
                ParseExceptionCode(e);

                // Failure also returns NONE, the same value as a genuine "no activation". That
                // makes ConnectNet go ahead and try to connect.
                return MBN_CONNECT_STATE.MBN_CONNECT_STATE_NONE;
            }
        }

        /// <summary>
        /// 连接网络
        /// </summary>
        /// <param name="ProfileName">Profile名字</param>
        /// <param name="strAPN">Profile的APN</param>
        /// <returns>MBN_CONNECT_ERROR_CODE</returns>
        public MBN_CONNECT_ERROR_CODE ConnectNet(string ProfileName, string strAPN)
        {
             // Starts a connection with a temporary profile built from the current SIM and the
             // given APN. Failures are turned into MBN_CONNECT_ERROR_CODE values.
             try
             {
                SIMLog.Log("ConnectNet Begin");

                if (string.IsNullOrEmpty(ProfileName))
                {
                    ProfileName = "中国联通CU-GSM";
                }

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnConnection pMbnConnection = mobileInterfaces[0].GetConnection();

                SIMLog.Log("ConnectNet Initialize");

                bool isConnected = false;
                
                // ConnectState creates its own manager and swallows its own errors. A failed state
                // query therefore reads as NONE, and the connect attempt still goes ahead.
                MBN_CONNECT_STATE state = ConnectState();
                // Both ACTIVATED and ACTIVATING count as connected. A connection that is still
                // coming up is not started a second time.
                if (state == MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATED || state == MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATING)
                {
                    SIMLog.Log("ConnectNet State = " + state.ToString());
                    isConnected = true;
                }

                if (!isConnected)
                {
                    SIMLog.Log("ConnectNet Profile");

                    IMbnSubscriberInformation mSubInfo = mobileInterfaces[0].GetSubscriberInformation();

                    MBN_PROVIDER mProvider = mobileInterfaces[0].GetHomeProvider();

                    string strICCID = mSubInfo.SimIccID;
                    // Unlike GetSubscriberInformationICCID, which swaps each '#' for 'B', this
                    // path replaces the whole ICCID with a fixed 20-character string of F when any
                    // '#' is present.
                    if (strICCID.Contains("#"))
                    {
                        strICCID = "FFFFFFFFFFFFFFFFFFFF";
                    }

                    string profileXml_in_v1 = @"<?xml version=""1.0""?>
                                                    <MBNProfile xmlns=""http://www.microsoft.com/networking/WWAN/profile/v1"">
	                                                <Name>{0}</Name>
	                                                <IsDefault>true</IsDefault>
	                                                <ProfileCreationType>UserProvisioned</ProfileCreationType>
	                                                <SubscriberID>{1}</SubscriberID>
	                                                <SimIccID>{2}</SimIccID>
	                                                <HomeProviderName>{3}</HomeProviderName>
	                                                <ConnectionMode>manual</ConnectionMode>
	                                                <Context>
		                                                <AccessString>{4}</AccessString>
		                                                <Compression>DISABLE</Compression>
		                                                <AuthProtocol>NONE</AuthProtocol>
	                                                </Context>
	                                                <DisplayProviderName xmlns=""http://www.microsoft.com/networking/WWAN/profile/v2"">{5}</DisplayProviderName>
                                                    </MBNProfile>";

                    // Same first layout as profile creation, filled in the same order. The ICCID
                    // may be the substituted value from the check above.
                    string profileXml = string.Format(profileXml_in_v1, ProfileName, mSubInfo.SubscriberID, strICCID, mProvider.providerName, strAPN, mProvider.providerName);

                    //SimIccID 有问题导致不能创建Profile，但是还不至于失败
                    string profileXml_in_backup_v1 = @"<?xml version=""1.0""?>
                                            <MBNProfileExt xmlns=""http://www.microsoft.com/networking/WWAN/profile/v4"">
	                                        <Name>{0}</Name>
	                                        <IsDefault>true</IsDefault>
	                                        <ProfileCreationType>UserProvisioned</ProfileCreationType>
	                                        <SubscriberID>{1}</SubscriberID>
	                                        <SimIccID>{2}</SimIccID>
	                                        <HomeProviderName>{3}</HomeProviderName>
	                                        <ConnectionMode>auto</ConnectionMode>
	                                        <Context>
		                                        <AccessString>{4}</AccessString>
		                                        <Compression>DISABLE</Compression>
		                                        <AuthProtocol>NONE</AuthProtocol>
	                                        </Context>
	                                        <PurposeGroups>
		                                        <PurposeGroupGuid>{5}</PurposeGroupGuid>
	                                        </PurposeGroups>
	                                        <AdminEnable>true</AdminEnable>
	                                        <AdminRoamControl>AllRoamAllowed</AdminRoamControl>
	                                        <IsExclusiveToOther>true</IsExclusiveToOther>
                                            </MBNProfileExt>";

                    // Extended-layout fallback with the same fixed purpose-group GUID as profile
                    // creation and update.
                    string profileXml_backup = string.Format(profileXml_in_backup_v1, ProfileName, mSubInfo.SubscriberID, strICCID, mProvider.providerName, strAPN, "{3E5545D2-5146-4DC8-A198-33F1C657515F}");

                    SIMLog.Log("ConnectNet SubscriberID = " + mSubInfo.SubscriberID
                        + " SimIccID = " + strICCID
                        + " APN = " + strAPN
                        + " HomeProviderName = " + mProvider.providerName);

                    uint requestId = 0;

                    try
                    {
                        SIMLog.Log("ConnectNet ......");

                        // The temporary-profile mode passes the XML directly, so no stored profile
                        // is created or needed. Connect only starts the request. ERROR_OK here
                        // means the request was accepted, and the result arrives later through the
                        // connection events that Initialize subscribes to.
                        pMbnConnection.Connect(MBN_CONNECTION_MODE.MBN_CONNECTION_MODE_TMP_PROFILE, profileXml, out requestId);

                        SIMLog.Log("ConnectNet End");

                        return MBN_CONNECT_ERROR_CODE.ERROR_OK;
                    }

                    catch (Exception e)
                    {
                        // Reached when the first layout's Connect throws. The extended layout is
                        // tried once. If it throws too, the outer catch maps that second
                        // exception's HResult.
                        SIMLog.Log("ConnectNet Retry ......");

                        pMbnConnection.Connect(MBN_CONNECTION_MODE.MBN_CONNECTION_MODE_TMP_PROFILE, profileXml_backup, out requestId);

                        SIMLog.Log("ConnectNet End");

                        return MBN_CONNECT_ERROR_CODE.ERROR_OK;
                    }
                }

                // Reached only when a connection was already active or activating. No request is
                // sent, and the result is still ERROR_OK.
                return MBN_CONNECT_ERROR_CODE.ERROR_OK;
            }

            catch (Exception e)
            {
                SIMLog.Log("ConnectNet Exception");
                ParseExceptionCode(e);

                MBN_CONNECT_ERROR_CODE error_code = MBN_CONNECT_ERROR_CODE.ERROR_DEFAULT;

                // Maps the HResult from the failing call to an error code. Example: an exception
                // with HResult 0x80070015 gives ERROR_NOT_READY. Any code not listed gives
                // ERROR_DEFAULT.
                switch (e.HResult)
                {
                    case unchecked((int)0x80040154):
                        error_code = MBN_CONNECT_ERROR_CODE.REGDB_E_CLASSNOTREG;
                        break;
                    case unchecked((int)0x800704b6):
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_BAD_PROFILE;
                        break;
                    case unchecked((int)0x80070490):
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_NOT_FOUND;
                        break;
                    case unchecked((int)0x80070426):
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_SERVICE_NOT_ACTIVE;
                        break;
                    case unchecked((int)0x80070015):
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_NOT_READY;
                        break;
                    case unchecked((int)0x80070037):
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_DEV_NOT_EXIST;
                        break;
                    // 0x800700aa maps to ERROR_NOT_SIM here. ParseExceptionCode has no case for
                    // this code, so its log line for it uses the generic text.
                    case unchecked((int)0x800700aa):
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_NOT_SIM;
                        break;
                    default:
                        error_code = MBN_CONNECT_ERROR_CODE.ERROR_DEFAULT;
                        break;
                }

                return error_code;
            }
        }

        /// <summary>
        /// 断开网络
        /// </summary>
        /// <returns>成功或者失败</returns>
        public bool DisconnectNet()
        {
            // Starts a disconnect only when ConnectState reports ACTIVATED or ACTIVATING. In every
            // other state it returns true without calling the device.
            try
            {
                SIMLog.Log("DisconnectNet Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnConnection pMbnConnection = mobileInterfaces[0].GetConnection();

                SIMLog.Log("DisconnectNet Initialize");

                bool isConnected = false;

                // If the state query fails, it reads as NONE, so nothing is disconnected and the
                // method still returns true.
                MBN_CONNECT_STATE state = ConnectState();
                if (state == MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATED || state == MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATING)
                {
                    SIMLog.Log("DisconnectNet State = " + state.ToString());
                    isConnected = true;
                }

                if (isConnected)
                {
                    SIMLog.Log("DisconnectNet ......");

                    uint requestId = 0;

                    // Disconnect only starts the request. Its completion is reported through the
                    // disconnect callback wired in Initialize. The request ID is not kept.
                    pMbnConnection.Disconnect(out requestId);

                    SIMLog.Log("DisconnectNet End");
                }

                return true;
            }

            catch (Exception e)
            {
                SIMLog.Log("DisconnectNet Exception");
                ParseExceptionCode(e);

                return false;
            }

         }
        
        /// <summary>
        /// 设置软件开关状态
        /// </summary>
        /// <param name="state">设置的状态</param>
        public void SetSoftwareRadioStateDev(MBN_RADIO_STATE state)
        {
            // Asks the first interface to switch its software radio on or off. The method returns
            // nothing, and errors are only logged.
            try
            {
                SIMLog.Log("SetSoftwareRadioStateDev Begin");

                // Starting value. An input with no case below results in a request to turn the
                // radio off.
                MBN_RADIO radioState = MBN_RADIO.MBN_RADIO_OFF;

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                // If the interface object does not expose IMbnRadio, the cast gives null, and the
                // later SetSoftwareRadioState call throws into the catch.
                IMbnRadio mRadio = mobileInterfaces[0] as IMbnRadio;

                SIMLog.Log("SetSoftwareRadioStateDev Initialize");

                uint requestId;

                switch (state)
                {
                    case MBN_RADIO_STATE.MBN_RADIO_OFF_STATE:
                        radioState = MBN_RADIO.MBN_RADIO_OFF;
                        break;
                    case MBN_RADIO_STATE.MBN_RADIO_ON_STATE:
                        radioState = MBN_RADIO.MBN_RADIO_ON;
                        break;
                }

                SIMLog.Log("SetSoftwareRadioStateDev State = " + state.ToString());
                SIMLog.Log("SetSoftwareRadioStateDev ......");

                // The request is asynchronous. Completion is reported through
                // SetSoftwareRadioStateCompleteCallBack when Initialize has subscribed the radio
                // events.
                mRadio.SetSoftwareRadioState(radioState, out requestId);

                SIMLog.Log("SetSoftwareRadioStateDev End");
            }

            catch (Exception e)
            {
                SIMLog.Log("SetSoftwareRadioStateDev Exception");
                ParseExceptionCode(e);
            }
        }

        /// <summary>
        /// 获取硬件开关状态
        /// </summary>
        public MBN_RADIO_STATE GetHardwareRadioState()
        {
            // Reads the hardware radio switch of the first interface and maps MBN_RADIO to
            // MBN_RADIO_STATE. A value with no case stays OFF.
            try
            {
                SIMLog.Log("GetHardwareRadioState Begin");

                MBN_RADIO_STATE state = MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnRadio mRadio = mobileInterfaces[0] as IMbnRadio;

                SIMLog.Log("GetHardwareRadioState Initialize");
                SIMLog.Log("GetHardwareRadioState ......");

                switch (mRadio.HardwareRadioState)
                {
                    case MBN_RADIO.MBN_RADIO_OFF:
                        state = MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;
                        break;
                    case MBN_RADIO.MBN_RADIO_ON:
                        state = MBN_RADIO_STATE.MBN_RADIO_ON_STATE;
                        break;
                }

                SIMLog.Log("GetHardwareRadioState State = " + state.ToString());
                SIMLog.Log("GetHardwareRadioState End");

                return state;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetHardwareRadioState Exception");
                ParseExceptionCode(e);

                // Failure reports OFF, the same value as a switch that really is off.
                return MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;
            }
        }

        /// <summary>
        /// 获取软件开关状态
        /// </summary>
        public MBN_RADIO_STATE GetSoftwareRadioState()
        {
            // Same approach as GetHardwareRadioState, but reads the software switch, which
            // SetSoftwareRadioStateDev changes.
            try
            {
                SIMLog.Log("GetSoftwareRadioState Begin");

                MBN_RADIO_STATE state = MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnRadio mRadio = mobileInterfaces[0] as IMbnRadio;

                SIMLog.Log("GetSoftwareRadioState Initialize");
                SIMLog.Log("GetSoftwareRadioState ......");

                switch (mRadio.SoftwareRadioState)
                {
                    case MBN_RADIO.MBN_RADIO_OFF:
                        state = MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;
                        break;
                    case MBN_RADIO.MBN_RADIO_ON:
                        state = MBN_RADIO_STATE.MBN_RADIO_ON_STATE;
                        break;
                }

                SIMLog.Log("GetSoftwareRadioState State = " + state.ToString());
                SIMLog.Log("GetSoftwareRadioState End");

                return state;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetSoftwareRadioState Exception");
                ParseExceptionCode(e);

                // Failure reports OFF, so callers cannot tell a failed query from a radio that
                // really is off.
                return MBN_RADIO_STATE.MBN_RADIO_OFF_STATE;
            }
        }

        /// <summary>
        /// 获取信号值
        /// </summary>
        /// <returns>信号值</returns>
        public int GetSignalStrengthDevice()
        {
            // Reads the first interface's signal strength and returns it as an int. It returns 0
            // on any failure, the same value as a real reading of 0.
            try
            {
                SIMLog.Log("GetSignalStrengthDevice Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                // Fetched through a fresh interface list, so the cached signalDetails field is not
                // used here.
                IMbnSignal signalDetails = mobileInterfaces[0] as IMbnSignal;

                SIMLog.Log("GetSignalStrengthDevice Initialize");
                SIMLog.Log("GetSignalStrengthDevice ......");

                // The raw signal value from the modem is what the method returns.
                Int32 signalStrength = (Int32)signalDetails.GetSignalStrength();

                SIMLog.Log("GetSignalStrengthDevice Signal = " + signalStrength.ToString());
                SIMLog.Log("GetSignalStrengthDevice End");

                return signalStrength;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetSignalStrengthDevice Exception");
                ParseExceptionCode(e);

                return 0;
            }
        }

        /// <summary>
        /// 获取当前信号类型
        /// </summary>
        public MBN_SIGNAL_DATA_CLASS GetCurrentSignalDataClass()
        {
            // Reads the current data class bit mask from registration, reduces it to one class,
            // and maps that class to MBN_SIGNAL_DATA_CLASS.
            try
            {
                SIMLog.Log("GetCurrentSignalDataClass Begin");

                MbnInterfaceManager mbnInfMgr = new MbnInterfaceManager();

                IMbnInterfaceManager mbnInfMgrInterface = mbnInfMgr as IMbnInterfaceManager;

                IMbnInterface[] mobileInterfaces = mbnInfMgrInterface.GetInterfaces();

                IMbnRegistration registration = mobileInterfaces[0] as IMbnRegistration;

                SIMLog.Log("GetCurrentSignalDataClass Initialize");
                SIMLog.Log("GetCurrentSignalDataClass ......");

                MBN_SIGNAL_DATA_CLASS state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_NONE;

                // The data class is a bit mask. When several classes are set, such as HSDPA with
                // HSUPA, only the highest bit is kept, and that class is reported.
                uint bestDataClass = registration.GetCurrentDataClass();
                // x & (x - 1) clears the lowest set bit, and the loop runs until one bit is left.
                // Example: 12 (binary 1100) becomes 8 (1000), and then 8 & 7 is 0, so the loop
                // stops at 8. A mask of 0 skips the loop and stays 0.
                while ((bestDataClass & (bestDataClass - 1)) != 0)
                    bestDataClass &= bestDataClass - 1;

                // After the loop, the value has at most one bit set. If that single bit matches no
                // case below, state stays NONE.
                switch (bestDataClass)
                {
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_NONE:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_NONE;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_GPRS:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_GPRS;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_EDGE:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_EDGE;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_UMTS:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_UMTS;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_HSDPA:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSDPA;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_HSUPA:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSUPA;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_LTE:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_LTE;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_1XRTT:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XRTT;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDO:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDO;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDO_REVA:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDO_REVA;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDV:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDV;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_3XRTT:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_3XRTT;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_1XEVDO_REVB:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_1XEVDO_REVB;
                        break;
                    case (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_UMB:
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_UMB;
                        break;
                    // The custom class constant has its top bit set. Converting it to uint
                    // therefore needs unchecked, or the constant conversion would not compile.
                    case unchecked((uint)MBN_DATA_CLASS.MBN_DATA_CLASS_CUSTOM):
                        state = MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_CUSTOM;
                        break;

                }

                SIMLog.Log("GetCurrentSignalDataClass SignalDataClass = " + state.ToString());
                SIMLog.Log("GetCurrentSignalDataClass End");

                return state;
            }

            catch (Exception e)
            {
                SIMLog.Log("GetCurrentSignalDataClass Exception");
                ParseExceptionCode(e);

                // Failure reports NONE, the same value as a device with no data class.
                return MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_NONE;
            }

        }
        
        /// <summary>
        /// 解析异常代码
        /// </summary>
        /// <param name="error">异常</param>
        /// <returns>异常代码解析</returns>
        private string ParseExceptionCode(Exception error)
        {
            // Builds a readable message for known COM error codes and writes it to the log. Every
            // caller in this class uses it only for that logging and ignores the returned string.
            string strError = "";

            // HResult on a COM interop exception carries the failing HRESULT. The codes have their
            // top bit set, so they exceed int.MaxValue and are written as unchecked int casts.
            switch (error.HResult)
            {
                case unchecked((int)0x80040154):
                    strError = strError + "\"Class not registered, this might be because of WwanSvc is not supported on particular SKU\", error code: 0x80040154";
                    break;
                case unchecked((int)0x800704b6):
                    strError = strError + "\"The network connection profile is corrupted\", error code: 0x800704b6";
                    break;
                case unchecked((int)0x80070490):
                    strError = strError + "\"The given mobile broadband interface or subscriber ID is not present\", error code: 0x80070490";
                    strError = strError + "\nPlease plug in required mobile broadband device before continuing with sample.";
                    break;
                case unchecked((int)0x80070426):
                    strError = strError + "\"The service has not been started\", error code: 0x80070426";
                    strError = strError + "\nPlease start the wwansvc before continuing with sample.";
                    break;
                case unchecked((int)0x80070015):
                    strError = strError + "\"The device is not ready\", error code: 0x80070015";
                    break;
                case unchecked((int)0x80070037):
                    strError = strError + " \"The specified mobile broadband device is no longer available\", error code: 0x80070037";
                    break;         
                default:
                    // For unknown codes, the HResult is printed in decimal, not hex, followed by
                    // the exception's full ToString text, which includes its type, message and
                    // stack trace.
                    strError = strError + "Unexpected exception occured\", error code: "+error.HResult.ToString()+error.ToString();
                    break;
            }
            SIMLog.Log(strError);
            return strError;
        }
    }
}
