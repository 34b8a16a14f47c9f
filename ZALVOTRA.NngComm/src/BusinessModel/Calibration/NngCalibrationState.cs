/*
 * Reply message telling which calibrations a module holds and how many points they have.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    /// <summary>
    /// 模块的校准状态：厂家/用户校准是否存在，校准点数。
    /// </summary>
    public class NngCalibrationState : NngReplyMsg
    {
        public bool Manufacturer { get; set; }
        public bool User { get; set; }
        public int CalPointCount { get; set; }
    }
}
