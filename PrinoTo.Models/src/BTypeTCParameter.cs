/*
 * Calibration parameter for the BTypeTC algorithm, tagged with locator 5; its constructor sets
 * AlgoType and AlgoTypeID together and creates the KVCalibrationData with correction-type points,
 * which its hash and equality also cover.
 */
using PrinoTo.Configuration;
using System.Collections.Generic;

namespace PrinoTo.Models
{
    [CalParameterLocator(5)]
    public class BTypeTCParameter : CalibrationParameter
    {
        public BTypeTCParameter()
        {
            AlgoType = CalibrationAlgoType.BTypeTC;
            AlgoTypeID = CalibrationAlgoType.BTypeTC.ID;
            _Data = new KVCalibrationData()
            {
                KName = MultiLanguageBase.CombineMultiLanguage(new List<string> { "Calibration", "Point" }),
                VName = "PotentialValue",
                KVPointType = CalibrationPointType.Correction
            };
        }

        private KVCalibrationData _Data;

        public KVCalibrationData Data
        {
            get { return _Data; }
            set { SetPropertyValue(ref _Data, value, () => Data); }
        }
        public override int GetHashCode()
        {
            return (base.GetHashCode() + Data.GetHashCode()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The cast runs only after base.Equals has confirmed that obj has this exact runtime
            // type, so it cannot throw.
            return base.Equals(obj) && Data.Equals(((BTypeTCParameter)obj).Data);
        }
    }
}
