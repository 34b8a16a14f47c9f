/*
 * Parameter for the Unknown algorithm with locator -1, adding no values beyond AlgoType and
 * AlgoTypeID.
 */
using PrinoTo.Configuration;

namespace PrinoTo.Models
{
    [CalParameterLocator(-1)]
    public class UnknownCalibrationParameter : CalibrationParameter
    {
        public UnknownCalibrationParameter()
        {
            AlgoType = CalibrationAlgoType.Unknown;
            AlgoTypeID = CalibrationAlgoType.Unknown.ID;
        }
    }
}
