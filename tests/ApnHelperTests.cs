/*
 * Tests ApnHelper, and the SIMMobileBroadbandLibrary object it exposes, against the simulated
 * modem. Because the modem is static, the constructor resets it before each test (xUnit builds a
 * new instance for every test). Each test then changes only the modem fields it needs and calls
 * the helper. Connect, disconnect and radio changes complete asynchronously, so for those the test
 * waits on an event that the library's callbacks set before it checks any state.
 */
using System.Threading;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using Microsoft.MBN;
using SIMMobileBroadbandLibrary;
using Xunit;

namespace AlwaysOnline.Tests
{
    public class ApnHelperTests
    {
        /// <summary>
        /// The APN given to ConnectAPN; the connect test expects it to appear as the AccessString
        /// of the profile XML the modem ends up connected with.
        /// </summary>
        private readonly ApnInfo publicApn = new ApnInfo { APN = "public.apn" };

        /// <summary>
        /// Puts the shared modem back to a present, initialized, radio-on and deactivated device,
        /// so one test's changes do not reach the next; this relies on tests running one at a time.
        /// </summary>
        public ApnHelperTests()
        {
            TestSetup.AppBaseEndsWithSeparator();
            SimulatedModem.DevicePresent = true;
            SimulatedModem.ReadyState = MBN_READY_STATE.MBN_READY_STATE_INITIALIZED;
            // The first test expects GetICCID to return this value without its final character, so
            // "...9173F" becomes "...9173".
            SimulatedModem.SimIccID = "8986061501000889173F";
            SimulatedModem.SoftwareRadioState = MBN_RADIO.MBN_RADIO_ON;
            SimulatedModem.ActivationState = MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED;
            SimulatedModem.ConnectedProfileXml = "";
        }

        [Fact]
        public void Ready_modem_gives_iccid_by_the_config_rule_and_imei()
        {
            // Set per test; GetIMEI is expected to return it unchanged.
            SimulatedModem.DeviceID = "861234567890123";
            var apnHelper = new ApnHelper();

            Assert.True(apnHelper.CheckoutDeviceReadyState());
            Assert.Equal("8986061501000889173", apnHelper.GetICCID());
            Assert.Equal("861234567890123", apnHelper.GetIMEI());
        }

        [Fact]
        public void ConnectAPN_connects_and_DisconnectAPN_drops_with_callbacks()
        {
            var apnHelper = new ApnHelper();
            var connected = new ManualResetEvent(false);
            var disconnected = new ManualResetEvent(false);
            // Only a zero status sets an event, so a failed completion leaves the wait to time out
            // after 5 seconds and fail the test.
            apnHelper.simMobileBroadbandObject.ConnectCompleteCallBack += status => { if (status == 0) connected.Set(); };
            apnHelper.simMobileBroadbandObject.DisconnectCompleteCallBack += status => { if (status == 0) disconnected.Set(); };

            // ERROR_OK only means the request was accepted; whether the modem is connected is
            // checked after the callback has fired.
            Assert.Equal(MBN_CONNECT_ERROR_CODE.ERROR_OK, apnHelper.ConnectAPN(publicApn));

            Assert.True(connected.WaitOne(5000));
            Assert.True(apnHelper.APNIsConnect());
            Assert.Contains("<AccessString>public.apn</AccessString>", SimulatedModem.ConnectedProfileXml);

            Assert.True(apnHelper.DisconnectAPN());

            Assert.True(disconnected.WaitOne(5000));
            Assert.False(apnHelper.APNIsConnect());
        }

        [Fact]
        public void ConnectAPN_without_sim_or_device_gives_the_programs_codes_and_no_connection()
        {
            var apnHelper = new ApnHelper();

            // The ready state is changed after the helper was built, so the test expects the
            // helper to read the modem on every call rather than once at construction.
            SimulatedModem.ReadyState = MBN_READY_STATE.MBN_READY_STATE_SIM_NOT_INSERTED;
            Assert.False(apnHelper.CheckoutDeviceReadyState());
            Assert.Equal(MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_SIM_NOT_INSERTED, apnHelper.ConnectAPN(publicApn));
            Assert.Equal("", apnHelper.GetICCID());
            Assert.False(apnHelper.APNIsConnect());

            // With no device the code changes to NO_DEVICE_SUPPORT, and the activation state stays
            // as the constructor set it, showing that no connection was started.
            SimulatedModem.DevicePresent = false;
            Assert.Equal(MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_NO_DEVICE_SUPPORT, apnHelper.ConnectAPN(publicApn));
            Assert.Equal(MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED, SimulatedModem.ActivationState);
        }

        [Fact]
        public void Library_reports_radio_signal_and_data_class_as_the_modem_does()
        {
            var library = new ApnHelper().simMobileBroadbandObject;
            var radioOff = new ManualResetEvent(false);
            library.RadioStateChangeCallBack += state => { if (state == MBN_RADIO_STATE.MBN_RADIO_OFF_STATE) radioOff.Set(); };
            // The library is expected to pass the strength through as-is and to map the HSDPA
            // data-class bit onto its own HSDPA value.
            SimulatedModem.SignalStrength = 11;
            SimulatedModem.CurrentDataClass = (uint)MBN_DATA_CLASS.MBN_DATA_CLASS_HSDPA;

            Assert.Equal(11, library.GetSignalStrengthDevice());
            Assert.Equal(MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSDPA, library.GetCurrentSignalDataClass());
            Assert.Equal(MBN_RADIO_STATE.MBN_RADIO_ON_STATE, library.GetSoftwareRadioState());

            // The radio change is asynchronous, so the state is read only after the OFF callback
            // has arrived.
            library.SetSoftwareRadioStateDev(MBN_RADIO_STATE.MBN_RADIO_OFF_STATE);

            Assert.True(radioOff.WaitOne(5000));
            Assert.Equal(MBN_RADIO_STATE.MBN_RADIO_OFF_STATE, library.GetSoftwareRadioState());
        }
    }
}
