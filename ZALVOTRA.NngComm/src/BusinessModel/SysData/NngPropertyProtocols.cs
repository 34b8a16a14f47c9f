/*
 * A list of protocol entries, each with selection and enable flags, an address and a library path;
 * neither class derives from NngReplyMsg, so neither carries IsOK or Msg.
 */
using System.Collections.Generic;


namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngProtocolList
    {
        public List<NngProtocolInfo> ProtocolList { get; set; } = new List<NngProtocolInfo>();
    }

    public class NngProtocolInfo
    {
        /// <summary>
        /// 选定的
        /// </summary>
        public bool IsSelected { set; get; }
        public string Name { set; get; }
        public bool Enable { set; get; }

        public bool EnableSetting { get; set; }
        public string Address { set; get; }
        public string DllPath { set; get; }
    }
}
