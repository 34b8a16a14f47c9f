/*
 * Wireless state models: the current Wi-Fi link with its interface GUID, power and connection
 * flags, network name, signal strength and an attached Ethernet description, and a reply listing
 * scanned access points with their profile and password flags.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngWifi : NngReplyMsg
    {
        public string WlanInterfaceGuid { get; set; }
        public bool WlanIsTurnOn { get; set; }
        public bool WiFiIsConnected { get; set; }
        public string WifiName { get; set; }
        public uint SignalStrength { get; set; }
        public NngEthernet Ethernet { get; set; }
    }

    public class NngWifiEthernet
    {
        public bool DhcpEnabled { get; set; }
        public string PhysicalAddress { get; set; }
    }

    public class NngWlan
    {
        public bool WifiPowerStae { get; set; }
    }

    public class NngWlanPoints : NngReplyMsg
    {
        /// <summary>
        /// Starts empty, so a scan reply with no points still has a non-null list.
        /// </summary>
        public List<NngWlanPoint> WlanPoints { get; set; } = new List<NngWlanPoint>();
    }

    public class NngWlanPoint {
        public uint SignalStrength { get; set; }
        public string WIFIName { get; set; }
        public bool IsConnecting { get; set; }
        public bool HasProfile { get; set; }
        public bool IsPasswordRequired { get; set; }
    }
}
