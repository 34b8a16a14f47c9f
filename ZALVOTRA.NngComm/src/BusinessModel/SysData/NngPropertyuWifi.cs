/*
 * Input shapes for changing network settings: static or DHCP addressing for a named adapter, and
 * switching a wireless interface on or off by GUID, where State true enables it.
 */
using ZALVOTRA.NngComm.CommMsg;
using System;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSetEthernet
    {
        public string AdapterName { get; set; }
        public bool IsSelectedDHCP { get; set; }
        public string IpAddress { get; set; }
        public string SubnetMask { get; set; }
        public string GateWay { get; set; }
    }
    public class NngSetWlanTurnOn
    {
        //  AdapterName
        public string Guid { get; set; }
        // True 使能 False关闭
        public bool State { get; set; }
    }
}
