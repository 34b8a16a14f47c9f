/*
 * Reply message carrying the ATM configuration as a single string.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngAdvancedConfig : NngReplyMsg
    {
        public string ATMConfig { get; set; }
    }
}
