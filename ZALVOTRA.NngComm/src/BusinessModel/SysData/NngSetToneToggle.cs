/*
 * A single enable flag for a tone setting, false by default.
 */
namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSetToneToggle
    {
        public bool Enable { get; set; } = false; 
    }
}
