using System.Collections.Generic;
using ZALVOTRA.Common;

namespace ZALVOTRA.ConfigCenter.Config.Moduel
{
    /// <summary>
    /// 虚拟通道设置（User/Module/Virtual）：计算方式、参与的通道与量程（kPa）。
    /// </summary>
    public class VirtualModuleConfig
    {
        public bool Enabled { get; set; }
        public VirtualCHCalculateType CalculateType { get; set; }
        public List<ChannelName> InvolvedAverageChannels { get; set; } = new List<ChannelName>();
        public List<ChannelName> InvolvedDiffChannels { get; set; } = new List<ChannelName>();
        public double VirtualLrv_kPa { get; set; } = 0;
        public double VirtualUrv_kPa { get; set; } = 100;
    }
}
