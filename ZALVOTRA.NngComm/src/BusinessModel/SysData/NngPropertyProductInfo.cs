/*
 * Reply message describing the product and its modules: identity strings, firmware version and
 * manufacture date, and for each module its channel, version, serial and range strings.
 */
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngProductAbout : NngReplyMsg
    {
        public string ProductModel { get; set; }
        public string ProductSN { get; set; }
        public string ProductTag { get; set; }
        public string ProductName { get; set; }
        public string ProductFactory { get; set; }
        public string ProductID { get; set; }
        public string ProductFirmwareVersion { get; set; }
        /// <summary>
        /// Defaults to the local clock at construction, so an unfilled instance shows when it was
        /// created rather than an actual manufacture date.
        /// </summary>
        public DateTime ProductManufactureDate { get; set; } = DateTime.Now;
        public List<NngModuleAbout> Modules { get; set; } 
    }

    public class NngModuleAbout
    {
        public string ChannelId { get; set; }
        public string Version { get; set; }
        public string SN { get; set; }
        public List<string> ModuleRanges { get; set; } = new List<string>();
    }
}
