/*
 * Reply message with one lock flag, false by default.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngScreenLock : NngReplyMsg
    {
        public bool IsLocked { get; set; } = false;
    }
}
