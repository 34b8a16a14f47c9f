// Stand-in for Obdalio.OS.WIFI / WLAN (Windows Native Wifi API). This machine has no WLAN interface:
// no interfaces, no access points, turning the radio on or off reports failure.
using System;
using System.Collections.Generic;
using Obdalio.OS.WIFI.Win_32;
using Obdalio.OS.WIFI.Win_32.Interop;

namespace Obdalio.OS.WIFI
{
    /// <summary>
    /// Every query here returns an empty list or array, null or false, and every action does
    /// nothing, so callers never see a WLAN interface or network. The enums and structs only carry
    /// the names and flag values that callers use.
    /// </summary>
    public class Wifi
    {
        public string WlanInterfaceGuid => null;
        public List<WlanInterface> WlanInterfaces { get; } = new List<WlanInterface>();
        public List<AccessPoint> GetAccessPoints() => new List<AccessPoint>();
    }

    public class AccessPoint
    {
        public string Name { get; set; }
        public bool Connect(AuthRequest request, bool overwriteProfile, int timeoutMilliseconds) => false;
        public void DisConnect() { }
        public void DeleteProfile() { }
    }

    public class AuthRequest
    {
        public AuthRequest(AccessPoint accessPoint) { }
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}

namespace Obdalio.OS.WIFI.Win_32
{
    public class WlanInterface
    {
        public Guid InterfaceGuid { get; set; }
        public WlanInterfaceState InterfaceState { get; set; }
        public void Scan() { }
        public WlanAvailableNetwork[] GetAvailableNetworkList(WlanGetAvailableNetworkFlags flags) => new WlanAvailableNetwork[0];
        public WlanAvailableNetwork[] GetAvailableNetworkListNotScan(WlanGetAvailableNetworkFlags flags) => new WlanAvailableNetwork[0];
    }
}

namespace Obdalio.OS.WIFI.Win_32.Interop
{
    public enum WlanInterfaceState
    {
        NotReady, Connected, AdHocNetworkFormed, Disconnecting, Disconnected, Associating, Discovering, Authenticating,
    }

    [Flags]
    public enum WlanGetAvailableNetworkFlags
    {
        IncludeAllAdhocProfiles = 1,
        IncludeAllManualHiddenProfiles = 2,
        IncludeAllManualHiddenNetworks = 2,
    }

    [Flags]
    public enum WlanAvailableNetworkFlags
    {
        Connected = 1,
        HasProfile = 2,
    }

    public struct Dot11Ssid
    {
        public byte[] SSID;
    }

    public struct WlanAvailableNetwork
    {
        public Dot11Ssid dot11Ssid;
        public uint wlanSignalQuality;
        public bool securityEnabled;
        public WlanAvailableNetworkFlags flags;
    }
}

namespace Obdalio.OS.WLAN
{
    public class WlanManager
    {
        public static WlanManager Instance { get; } = new WlanManager();
        public bool WlanIsTurnOn(Guid interfaceGuid) => false;
        public bool WlanTurnOn(Guid interfaceGuid) => false;
        public bool WlanTurnOff(Guid interfaceGuid) => false;
    }
}
