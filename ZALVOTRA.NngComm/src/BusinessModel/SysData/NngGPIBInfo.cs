using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    /// <summary>
    /// GPIB change notice handed to the GPIB listeners.
    /// </summary>
    public class NngGPIBInfo : NngReplyMsg
    {
    }
}
