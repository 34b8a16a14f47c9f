/*
 * A plain settings object that UserConfigManager reads and writes whole. On reading, ConfigFile's
 * Replace setting makes the stored channel lists take the place of these defaults rather than
 * being added to them.
 */
using System.Collections.Generic;
using ZALVOTRA.Common;

namespace ZALVOTRA.ConfigCenter.Config.Moduel
{
    /// <summary>
    /// 虚拟通道设置（User/Module/Virtual）：计算方式、参与的通道与量程（kPa）。
    /// 出厂：关闭，由 CH1、CH2 计算。
    /// </summary>
    public class VirtualModuleConfig
    {
        public bool Enabled { get; set; }
        public VirtualCHCalculateType CalculateType { get; set; }
        public List<ChannelName> InvolvedAverageChannels { get; set; } = new List<ChannelName> { ChannelName.CH1, ChannelName.CH2 };
        public List<ChannelName> InvolvedDiffChannels { get; set; } = new List<ChannelName> { ChannelName.CH1, ChannelName.CH2 };
        public double VirtualLrv_kPa { get; set; } = 0;
        /// <summary>
        /// The defaults give a span of 0 to 100 kPa.
        /// </summary>
        public double VirtualUrv_kPa { get; set; } = 100;
    }
}
