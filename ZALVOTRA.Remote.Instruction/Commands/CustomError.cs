using System.ComponentModel;

namespace ZALVOTRA.Remote.Commands
{
    /// <summary>
    /// Device-specific SCPI errors of the Remote (positive codes, as SCPI reserves negative ones).
    /// </summary>
    public enum CustomError
    {
        [Description("Backend no reply")]
        BackendNoReply = 101,
    }
}
