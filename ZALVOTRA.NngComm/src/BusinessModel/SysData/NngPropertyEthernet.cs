/*
 * Describes network adapters: each entry holds identity, on/off flags, the DHCP-assigned addresses
 * and the static addresses, and a reply wraps a list of them.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngEthernet : NngReplyMsg
    {
        public string AdapterName { get; set; }

        public bool AdapterEnabled { get; set; }

        public bool IPEnabled { get; set; }

        public string PhysicalAddress { get; set; }


        /// <summary>
        /// The Dhcp-prefixed fields are kept apart from IpAddress, SubnetMask and Gateway below, so
        /// both address sets can be reported together whatever DhcpEnabled says.
        /// </summary>
        public string DhcpIpAddress { get; set; }

        public string DhcpSubnetMask { get; set; }

        public string DhcpGateway { get; set; }

        public string DhcpDNS { get; set; }

        public string DhcpServer { get; set; }

        /// <summary>
        /// 是否为DHCP模式
        /// </summary>
        public bool DhcpEnabled { get; set; }

        public string IpAddress { get; set; }

        public string SubnetMask { get; set; }

        public string Gateway { get; set; }
    }
    public class NngEthernets : NngReplyMsg
    {
        public List<NngEthernet> Enthernets { get; set; } = new List<NngEthernet>();
    }
}
