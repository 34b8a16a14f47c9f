using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// One module (pressure, humidity/temperature or the virtual channel) with its channel
    /// settings; sent by the backend and sent back with ModuleSettingType to change one setting.
    /// </summary>
    public class NngModuleInfo : NngReplyMsg
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string PortName { get; set; }
        public string SN { get; set; }
        public bool IsOnline { get; set; }
        public bool Enabled { get; set; }
        public bool AsSystemATM { get; set; }
        public bool IsMultiRange { get; set; }
        public bool IsUserCalibrationSupport { get; set; }
        public bool IsFactoryCalibrationSupport { get; set; }
        public ModuleType MType { get; set; }
        public NngModuleSettingType ModuleSettingType { get; set; }
        public VirtualCHCalculateType CalculateType { get; set; }
        public List<ChannelName> InvolvedAverageChannels { get; set; } = new List<ChannelName>();
        public List<ChannelName> InvolvedDiffChannels { get; set; } = new List<ChannelName>();
        public ModuleChannel Channel { get; set; } = new ModuleChannel();
    }
}
