/*
 * Reply message carrying one integer brightness value, zero by default.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngBright : NngReplyMsg
    {
        public int BrightValue = 0;
    }
}
