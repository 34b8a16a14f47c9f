/*
 * Kinds of probe calibration, with values fixed explicitly at 0 and 1.
 */
namespace PrinoTo.Models
{
    public enum ProbeCalibrationType
    {
        UserCalibration = 0,
        ValueCorrcetion = 1,
    }
}
