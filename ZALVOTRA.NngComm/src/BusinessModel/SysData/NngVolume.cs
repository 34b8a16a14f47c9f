/*
 * Reply message with a volume that was read, stored as an int, and a volume to set, stored as a
 * double.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngVolume : NngReplyMsg
    {
        public int GetVolume = 0;
        public double SetVolume = 0;
    }
}
