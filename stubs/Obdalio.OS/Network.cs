// Stand-in for Obdalio.OS.Network (Windows WMI network adapter settings). Adapters and their addresses
// are read from System.Net.NetworkInformation; changing an address is not done on this machine (the
// setters keep nothing and RestartAdapter reports failure).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Obdalio.OS.Network
{
    /// <summary>
    /// Lists the names of the Ethernet interfaces in System.Net.NetworkInformation. EthernetClass
    /// finds an adapter by name or Id and reads the IP address and mask from its first IPv4 unicast
    /// address and the gateway from its first gateway address, giving empty strings when there are
    /// none.
    /// </summary>
    public static class NetWorkUtil
    {
        public static List<string> GetEthernetAdapterList()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(o => o.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .Select(o => o.Name).ToList();
        }
    }

    public class EthernetClass
    {
        public static event Action OnIPAddressChanged;

        private readonly NetworkInterface adapter;

        public EthernetClass(string adapterName)
        {
            AdapterName = adapterName;
            adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(o => o.Name == adapterName || o.Id == adapterName);
        }

        private UnicastIPAddressInformation IPv4 => adapter?.GetIPProperties().UnicastAddresses.FirstOrDefault(o => o.Address.AddressFamily == AddressFamily.InterNetwork);

        public string AdapterName { get; }
        public string PhysicalAddress => adapter?.GetPhysicalAddress().ToString() ?? string.Empty;
        public bool AdapterEnabled => adapter?.OperationalStatus == OperationalStatus.Up;
        public bool IPEnabled => IPv4 != null;
        public bool DhcpEnabled => false;
        public string IpAddress => IPv4?.Address.ToString() ?? string.Empty;
        public string SubnetMask => IPv4?.IPv4Mask?.ToString() ?? string.Empty;
        public string Gateway => adapter?.GetIPProperties().GatewayAddresses.FirstOrDefault()?.Address.ToString() ?? string.Empty;
        public string DhcpIpAddress => string.Empty;
        public string DhcpSubnetMask => string.Empty;
        public string DhcpGateway => string.Empty;

        public void SetDHCPEnabled(bool enabled) { }
        public void SetIpAddress(string ip) { }
        public void SetSubnetMask(string mask) { }
        public void SetDefaultGateway(string gateway) { }
        public bool RestartAdapter() => false;
    }
}
