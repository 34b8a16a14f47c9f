/*
 * Reply listing the pressure modules that keep over-pressure records. Each is given by its module
 * id, its channel id and its range text.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// 支持过压记录的压力模块。
    /// </summary>
    public class NngOverPressureModuleList : NngReplyMsg
    {
        public List<NngOverPressureModule> Modules { get; set; } = new List<NngOverPressureModule>();
    }

    public class NngOverPressureModule
    {
        public string Id { get; set; }
        public string ChannelId { get; set; }
        public string RangeText { get; set; }
    }
}
