/*
 * Extends NngReplyMsg with a Low/High range, UnitText defaulting to "KPa", and PointList, a public
 * field that starts as an empty list.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    public class NngModuleCalPointList : NngReplyMsg
    {
        public double Low { get; set; }
        public double High { get; set; }
        public string UnitText { get; set; } = "KPa";
        public List<string> PointList = new List<string>();
    }
}
