/*
 * Kinds of calibration point, numbered explicitly 0 to 2.
 */
namespace PrinoTo.Configuration
{
    public enum CalibrationPointType
    {
        Calibration = 0,
        Verification = 1,
        Correction = 2,
    }
}
