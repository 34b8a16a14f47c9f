/*
 * Reply listing modules by identity, port, version and type. Every field is plain text, and the
 * list starts empty.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngModuleVsersions : NngReplyMsg
    {
        public List<NngModuleVsersion> Modules { get; set; } = new List<NngModuleVsersion>();
    }

    public class NngModuleVsersion
    {
        public string Id { get; set; }
        public string SN { get; set; }
        public string Name { get; set; }
        public string PortName { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Kept as text, unlike the MType enum that module info uses.
        /// </summary>
        public string ModuleType { get; set; }
    }
}
