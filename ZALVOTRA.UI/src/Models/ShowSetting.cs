namespace ZALVOTRA.Models
{
    /// <summary>
    /// Parameter type of the system calibration command list's buttons.
    /// </summary>
    public class ShowSetting
    {
    }
}
