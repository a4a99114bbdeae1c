// Stand-in for the Windows Mobile Broadband API (Microsoft.MBN) and the modem behind it: the three
// manager classes that SIMMobileBroadbandLibrary creates with `new`, one simulated modem whose state
// is plain public state (tests set it), and the connection points that deliver its events to the
// advised sinks. Defaults: a ready modem with a SIM, radio on, not connected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.MBN
{
    /// <summary>The one modem device of the stand-in.</summary>
    public static class SimulatedModem
    {
        public static bool DevicePresent = true;
        public static MBN_READY_STATE ReadyState = MBN_READY_STATE.MBN_READY_STATE_INITIALIZED;
        public static string SimIccID = "89860615010008891735";
        public static string SubscriberID = "460061501000889";
        public static string DeviceID = "861234567890123";
        public static string ProviderName = "Home Network";
        public static MBN_RADIO SoftwareRadioState = MBN_RADIO.MBN_RADIO_ON;
        public static MBN_RADIO HardwareRadioState = MBN_RADIO.MBN_RADIO_ON;
        public static uint SignalStrength = 16;
        public static uint CurrentDataClass = (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_LTE;
        public static MBN_ACTIVATION_STATE ActivationState = MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED;
        /// <summary>The profile of the current connection, as its XML.</summary>
        public static string ConnectedProfileXml = "";
        /// <summary>Stored connection profiles, by name, as their XML.</summary>
        public static readonly Dictionary<string, string> Profiles = new Dictionary<string, string>();

        internal static readonly ModemInterface Interface = new ModemInterface();
        private static uint lastRequestId;

        internal static uint NextRequestId() { return ++lastRequestId; }

        internal static void RequireDevice()
        {
            if (!DevicePresent) throw new COMException("The mobile broadband interface is not present", unchecked((int)0x80070490));
        }

        internal static void RequireSim()
        {
            RequireDevice();
            if (ReadyState != MBN_READY_STATE.MBN_READY_STATE_INITIALIZED) throw new COMException("The device is not ready", unchecked((int)0x80070015));
        }

        /// <summary>Reads the Name element of a profile, or throws the API's bad-profile error.</summary>
        internal static string ProfileName(string profileXml)
        {
            try
            {
                return XDocument.Parse(profileXml).Root.Elements().First(e => e.Name.LocalName == "Name").Value;
            }
            catch (Exception)
            {
                throw new COMException("The network connection profile is corrupted", unchecked((int)0x800704b6));
            }
        }
    }

    /// <summary>The connection points, one per event interface, shared by all manager objects.</summary>
    internal static class ConnectionPoints
    {
        private static readonly Dictionary<Guid, Point> points = new Dictionary<Guid, Point>();
        private static uint lastCookie;

        internal static IConnectionPoint Find(Guid iid)
        {
            lock (points)
            {
                Point point;
                if (!points.TryGetValue(iid, out point)) points[iid] = point = new Point();
                return point;
            }
        }

        /// <summary>
        /// In this stub, sinks are called synchronously on the caller's thread, so every event
        /// fires before the triggering call returns. The real API delivers its events
        /// asynchronously on its own threads.
        /// </summary>
        internal static void Raise<TSink>(Action<TSink> call)
        {
            var point = (Point)Find(typeof(TSink).GUID);
            List<object> sinks;
            lock (point.Sinks) sinks = point.Sinks.Values.ToList();
            foreach (TSink sink in sinks.OfType<TSink>()) call(sink);
        }

        private class Point : IConnectionPoint
        {
            internal readonly Dictionary<uint, object> Sinks = new Dictionary<uint, object>();

            public void Advise(object pUnkSink, out uint pdwCookie)
            {
                lock (Sinks) Sinks[pdwCookie = ++lastCookie] = pUnkSink;
            }

            public void Unadvise(uint dwCookie)
            {
                lock (Sinks)
                    if (!Sinks.Remove(dwCookie)) throw new COMException("The cookie is not advised", unchecked((int)0x80040200));
            }
        }
    }

    public abstract class ConnectionPointContainer : IConnectionPointContainer
    {
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = ConnectionPoints.Find(riid);
        }
    }

    public class MbnInterfaceManager : ConnectionPointContainer, IMbnInterfaceManager
    {
        public IMbnInterface[] GetInterfaces()
        {
            SimulatedModem.RequireDevice();
            return new IMbnInterface[] { SimulatedModem.Interface };
        }
    }

    /// <summary>
    /// This stub has no members beyond its connection points, while the real MbnConnectionManager
    /// also provides GetConnection and GetConnections.
    /// </summary>
    public class MbnConnectionManager : ConnectionPointContainer, IMbnConnectionManager
    {
    }

    public class MbnConnectionProfileManager : ConnectionPointContainer, IMbnConnectionProfileManager
    {
        public IMbnConnectionProfile GetConnectionProfile(IMbnInterface mbnInterface, string profileName)
        {
            var profile = new ConnectionProfile(profileName);
            profile.GetProfileXmlData();
            return profile;
        }

        /// <summary>
        /// mbnInterface is ignored and every stored profile is returned, while the real manager
        /// returns the profiles of the given interface.
        /// </summary>
        public IMbnConnectionProfile[] GetConnectionProfiles(IMbnInterface mbnInterface)
        {
            lock (SimulatedModem.Profiles)
                return SimulatedModem.Profiles.Keys.Select(name => (IMbnConnectionProfile)new ConnectionProfile(name)).ToArray();
        }

        public void CreateConnectionProfile(string xmlProfile)
        {
            string name = SimulatedModem.ProfileName(xmlProfile);
            lock (SimulatedModem.Profiles) SimulatedModem.Profiles[name] = xmlProfile;
            ConnectionPoints.Raise<IMbnConnectionProfileManagerEvents>(s => s.OnConnectionProfileArrival(new ConnectionProfile(name)));
        }
    }

    internal class ConnectionProfile : IMbnConnectionProfile
    {
        private readonly string name;

        internal ConnectionProfile(string name) { this.name = name; }

        public string GetProfileXmlData()
        {
            lock (SimulatedModem.Profiles)
            {
                string xml;
                if (!SimulatedModem.Profiles.TryGetValue(name, out xml))
                    throw new COMException("The connection profile is not present", unchecked((int)0x80070490));
                return xml;
            }
        }

        public void UpdateProfile(string strProfile)
        {
            GetProfileXmlData();
            SimulatedModem.ProfileName(strProfile);
            lock (SimulatedModem.Profiles) SimulatedModem.Profiles[name] = strProfile;
            ConnectionPoints.Raise<IMbnConnectionProfileEvents>(s => s.OnProfileUpdate(this));
        }

        public void Delete()
        {
            GetProfileXmlData();
            lock (SimulatedModem.Profiles) SimulatedModem.Profiles.Remove(name);
            ConnectionPoints.Raise<IMbnConnectionProfileManagerEvents>(s => s.OnConnectionProfileRemoval(this));
        }
    }

    /// <summary>The modem's one interface; like the API's object it is also its signal, registration and radio.</summary>
    internal class ModemInterface : IMbnInterface, IMbnSignal, IMbnRegistration, IMbnRadio, IMbnConnection, IMbnSubscriberInformation
    {
        public IMbnConnection GetConnection() { SimulatedModem.RequireDevice(); return this; }

        public IMbnSubscriberInformation GetSubscriberInformation() { SimulatedModem.RequireSim(); return this; }

        public MBN_READY_STATE GetReadyState() { SimulatedModem.RequireDevice(); return SimulatedModem.ReadyState; }

        public MBN_INTERFACE_CAPS GetInterfaceCapability()
        {
            SimulatedModem.RequireDevice();
            return new MBN_INTERFACE_CAPS { deviceID = SimulatedModem.DeviceID };
        }

        public MBN_PROVIDER GetHomeProvider()
        {
            SimulatedModem.RequireSim();
            return new MBN_PROVIDER { providerName = SimulatedModem.ProviderName };
        }

        public string SubscriberID { get { return SimulatedModem.SubscriberID; } }

        public string SimIccID { get { return SimulatedModem.SimIccID; } }

        public uint GetSignalStrength() { SimulatedModem.RequireDevice(); return SimulatedModem.SignalStrength; }

        public uint GetCurrentDataClass() { SimulatedModem.RequireDevice(); return SimulatedModem.CurrentDataClass; }

        public MBN_RADIO SoftwareRadioState { get { SimulatedModem.RequireDevice(); return SimulatedModem.SoftwareRadioState; } }

        public MBN_RADIO HardwareRadioState { get { SimulatedModem.RequireDevice(); return SimulatedModem.HardwareRadioState; } }

        /// <summary>
        /// The stub applies the new radio state at once and always reports status 0. The real call
        /// only starts the change and reports its outcome later.
        /// </summary>
        public void SetSoftwareRadioState(MBN_RADIO radioState, out uint requestID)
        {
            SimulatedModem.RequireDevice();
            requestID = SimulatedModem.NextRequestId();
            uint id = requestID;
            bool changed = SimulatedModem.SoftwareRadioState != radioState;
            SimulatedModem.SoftwareRadioState = radioState;
            if (radioState == MBN_RADIO.MBN_RADIO_OFF) SimulatedModem.ActivationState = MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED;
            ConnectionPoints.Raise<IMbnRadioEvents>(s => s.OnSetSoftwareRadioStateComplete(this, id, 0));
            if (changed) ConnectionPoints.Raise<IMbnRadioEvents>(s => s.OnRadioStateChange(this));
        }

        public void GetConnectionState(out MBN_ACTIVATION_STATE ConnectionState, out string ProfileName)
        {
            SimulatedModem.RequireDevice();
            ConnectionState = SimulatedModem.ActivationState;
            ProfileName = SimulatedModem.ConnectedProfileXml == "" ? "" : SimulatedModem.ProfileName(SimulatedModem.ConnectedProfileXml);
        }

        /// <summary>
        /// connectionMode is ignored and strProfile is always parsed as profile XML. In the real
        /// API, MBN_CONNECTION_MODE_PROFILE means strProfile is the name of a stored profile. The
        /// stub also reports completion, with status 0, before Connect returns.
        /// </summary>
        public void Connect(MBN_CONNECTION_MODE connectionMode, string strProfile, out uint requestID)
        {
            SimulatedModem.RequireSim();
            if (SimulatedModem.SoftwareRadioState == MBN_RADIO.MBN_RADIO_OFF || SimulatedModem.HardwareRadioState == MBN_RADIO.MBN_RADIO_OFF)
                throw new COMException("The radio is off", unchecked((int)0x80070015));
            SimulatedModem.ProfileName(strProfile);
            requestID = SimulatedModem.NextRequestId();
            uint id = requestID;
            ChangeConnection(MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATING, MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED, strProfile,
                s => s.OnConnectComplete(this, id, 0));
        }

        public void Disconnect(out uint requestID)
        {
            SimulatedModem.RequireDevice();
            requestID = SimulatedModem.NextRequestId();
            uint id = requestID;
            ChangeConnection(MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATING, MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED, "",
                s => s.OnDisconnectComplete(this, id, 0));
        }

        /// <summary>Passes through the transitional state to the final one, telling the connection sinks at each step.</summary>
        private void ChangeConnection(MBN_ACTIVATION_STATE passing, MBN_ACTIVATION_STATE final, string profileXml, Action<IMbnConnectionEvents> complete)
        {
            SimulatedModem.ActivationState = passing;
            ConnectionPoints.Raise<IMbnConnectionEvents>(s => s.OnConnectStateChange(this));
            SimulatedModem.ConnectedProfileXml = profileXml;
            SimulatedModem.ActivationState = final;
            ConnectionPoints.Raise<IMbnConnectionEvents>(s => s.OnConnectStateChange(this));
            ConnectionPoints.Raise<IMbnConnectionEvents>(complete);
        }
    }
}
