/*
 * Calibration parameter for the polynomial algorithm, holding one key/value data set that is
 * pre-labelled with a combined multi-language key name, the value name "PotentialValue" and the
 * correction point type. Its hash and equality combine the base class's result with those of Data.
 */
using System.Collections.Generic;
using PrinoTo.Configuration;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    [CalParameterLocator(4)]
    public class PolynomialParameter : CalibrationParameter
    {
        private KVCalibrationData _Data;

        public PolynomialParameter()
        {
            AlgoType = CalibrationAlgoType.Polyomial;
            AlgoTypeID = CalibrationAlgoType.Polyomial.ID;
            _Data = new KVCalibrationData
            {
                KName = MultiLanguageBase.CombineMultiLanguage(new List<string> { "Calibration", "Point" }),
                VName = "PotentialValue",
                KVPointType = CalibrationPointType.Correction
            };
        }

        public KVCalibrationData Data
        {
            get { return _Data; }
            set { SetPropertyValue(ref _Data, value, () => Data); }
        }

        /// <summary>
        /// Adds the base hash and the Data hash together, so a replaced or changed Data set changes
        /// the result.
        /// </summary>
        public override int GetHashCode()
        {
            return (base.GetHashCode() + Data.GetHashCode()).GetHashCode();
        }

        /// <summary>
        /// base.Equals is checked first, so the cast and the Data comparison run only when the base
        /// already reports equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj) && Data.Equals(((PolynomialParameter)obj).Data);
        }
    }
}
