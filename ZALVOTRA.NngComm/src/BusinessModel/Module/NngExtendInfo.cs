using ZALVOTRA.Common;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// One extra reading shown beside a live value (max, min, average, rate, tare …).
    /// </summary>
    public class NngExtendInfo
    {
        public ExtendInfoType Tag { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public int UnitId { get; set; }
        public bool IsCheck { get; set; }
    }
}
