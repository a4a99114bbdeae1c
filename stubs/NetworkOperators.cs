// Stand-in for the few WinRT Windows.Networking.NetworkOperators members that
// SIMMobileBroadbandObject.ReadAccountRadioState calls, backed by the simulated modem of the Mobile Broadband stand-in.
using System;
using System.Collections.Generic;
using Microsoft.MBN;

namespace Windows.Networking.NetworkOperators
{
    public enum MobileBroadbandRadioState
    {
        Off,
        On
    }

    public sealed class MobileBroadbandDeviceInformation
    {
        public MobileBroadbandRadioState CurrentRadioState
        {
            get { return SimulatedModem.SoftwareRadioState == MBN_RADIO.MBN_RADIO_ON ? MobileBroadbandRadioState.On : MobileBroadbandRadioState.Off; }
        }
    }

    public sealed class MobileBroadbandAccount
    {
        private const string AccountId = "SimulatedModem";

        public static IReadOnlyList<string> AvailableNetworkAccountIds
        {
            // This stub gives one fixed id; Windows lists the ids of the machine's accounts.
            get { return SimulatedModem.DevicePresent ? new[] { AccountId } : new string[0]; }
        }

        public static MobileBroadbandAccount CreateFromNetworkAccountId(string networkAccountId)
        {
            if (!SimulatedModem.DevicePresent || networkAccountId != AccountId) throw new ArgumentException("No such network account", "networkAccountId");
            return new MobileBroadbandAccount();
        }

        public MobileBroadbandDeviceInformation CurrentDeviceInformation
        {
            get { return new MobileBroadbandDeviceInformation(); }
        }
    }
}
