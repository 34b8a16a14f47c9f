/*
 * Reply message carrying the calibration points a module stores, with the date, unit and every
 * value kept as text.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    /// <summary>
    /// 模块中存的校准点：日期、单位文本与各点（标准值/测量值）。
    /// </summary>
    public class NngCalPointList : NngReplyMsg
    {
        public string CalDate { get; set; } = string.Empty;
        public string UnitText { get; set; } = string.Empty;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<NngCalPoint> PointList { get; set; } = new List<NngCalPoint>();
    }
}
