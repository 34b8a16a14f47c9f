/*
 * Parameter for the None algorithm with locator 0; it adds no values, so instances compare equal
 * by algo type alone.
 */
using PrinoTo.Configuration;

namespace PrinoTo.Models
{
    [CalParameterLocator(0)]
    public class NoneCalibrationParameter : CalibrationParameter
    {
        public NoneCalibrationParameter()
        {
            AlgoType = CalibrationAlgoType.None;
            AlgoTypeID = CalibrationAlgoType.None.ID;
        }
    }
}
