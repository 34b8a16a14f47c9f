/*
 * Stores which instruction set is selected and the address settings for each set.
 */
using System.Collections.Generic;

namespace ZALVOTRA.ConfigCenter.Config.System
{
    /// <summary>
    /// 远程协议设置（User/System/Protocol）：选中的指令集与各指令集的地址设置（Paros 745 有地址）。
    /// </summary>
    public class ProtocolConfig
    {
        /// <summary>
        /// Defaults to SCPI, the Name of the first entry. Only the second entry enables an address,
        /// "01".
        /// </summary>
        public string Seleced { get; set; } = "SCPI";
        public List<ProtocolSetting> Settings { get; set; } = new List<ProtocolSetting>
        {
            new ProtocolSetting { Name = "SCPI", EnableSetting = false },
            new ProtocolSetting { Name = "Paros 745", EnableSetting = true, Address = "01" },
        };
    }

    public class ProtocolSetting
    {
        public string Name { get; set; }
        public bool EnableSetting { get; set; }
        public string Address { get; set; } = string.Empty;
    }
}
