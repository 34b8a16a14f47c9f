/*
 * Reset request carrying the password role, which defaults to PasswordRole.TEe.
 */
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSystemReset
    {
        public PasswordRole Role = PasswordRole.TEe;
    }
}
