/*
 * Defines the linear calibration parameter. The constructor sets its algorithm type and ID and
 * starts it with an empty list of correction points, and hashing and equality extend the base
 * parameter's with that point data.
 */
using PrinoTo.Configuration;
using System.Collections.Generic;

namespace PrinoTo.Models
{
    /// <summary>
    /// Locator 1 must stay equal to CalibrationAlgoType.Linear.ID.
    /// </summary>
    [CalParameterLocator(1)]
    public class LinearParameter : CalibrationParameter
    {
        public LinearParameter()
        {
            AlgoType = CalibrationAlgoType.Linear;
            AlgoTypeID = CalibrationAlgoType.Linear.ID;
            // Data is created here, so GetHashCode sees null only if null is assigned later.
            _Data = new KVCalibrationData()
            {
                KName = MultiLanguageBase.CombineMultiLanguage(new List<string> { "Calibration", "Point" }),
                VName = "CorrectionValue",
                KVPointType = CalibrationPointType.Correction
            };
        }

        private KVCalibrationData _Data;

        public KVCalibrationData Data
        {
            get { return _Data; }
            set { SetPropertyValue(ref _Data, value, () => Data); }
        }

        /// <summary>
        /// Adds the base hash to Data's hash, which is built from the point type, unit and points
        /// in order, so reordering points changes the result.
        /// </summary>
        public override int GetHashCode()
        {
            return (base.GetHashCode() + Data.GetHashCode()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Because && short-circuits, Data is compared only after base.Equals has returned
            // true.
            return base.Equals(obj) && Data.Equals(((LinearParameter)obj).Data);
        }
    }
}
