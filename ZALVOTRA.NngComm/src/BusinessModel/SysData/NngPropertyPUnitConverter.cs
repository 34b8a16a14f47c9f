/*
 * Reply message pairing a reference unit with a list of other units, each given by id, name and a
 * coefficient.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngPUnitConverter : NngReplyMsg
    {
        public NngConvertPUnitInfo RefUnit { set; get; }
        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<NngConvertPUnitInfo> Units { set; get; }
    }

    public class NngConvertPUnitInfo
    {
        public double Coefficient { set; get; }
        public int UnitId { set; get; }
        public string UnitName { set; get; }
    }
}
