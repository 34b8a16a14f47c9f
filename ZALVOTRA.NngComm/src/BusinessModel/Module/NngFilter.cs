/*
 * Module filter settings: an on/off switch, the filter type, the first-order factor and a filter
 * time.
 */
using ZALVOTRA.Common;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngFilter
    {
        public bool Enable { get; set; }
        public NngFilterType FilterType { get; set; }
        public double FirstOrderFilterFactor { get; set; }
        /// <summary>
        /// 秒。
        /// </summary>
        public double FilterTime { get; set; }
    }
}
