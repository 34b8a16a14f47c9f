using ZALVOTRA.Common;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// A range in the unit shown; the Original values are the module's own range, the
    /// _ChannelPUnit ones that range in the channel's pressure unit.
    /// </summary>
    public class NngModuleRange
    {
        public double LRV { get; set; }
        public double URV { get; set; }
        public int Digits { get; set; }
        public int Decimals { get; set; }
        public List<int> DigitsCollections { get; set; } = new List<int>();
        public string RangeText { get; set; }
        public string RangeTextWithoutUnit { get; set; }
        public int UnitId { get; set; }
        public string UnitText { get; set; }
        public string Unit { get; set; }
        public NngPressureType PType { get; set; }
        public double OriginalLRV { get; set; }
        public double OriginalURV { get; set; }
        public double OriginalLRV_ChannelPUnit { get; set; }
        public double OriginalURV_ChannelPUnit { get; set; }
        public string OriginalRangeText { get; set; }
        public string OriginalUnitText { get; set; }
    }
}
