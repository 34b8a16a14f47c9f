/*
 * Calibration task profile for user tasks, holding the probe sensor type and the ids of a positive
 * and a negative temperature range parameter. The range objects are not stored: each read runs
 * Parse on the stored id, and JsonIgnore keeps them out of JSON so only the ids are serialized.
 * The overrides round and unit-convert the reference and probe stability criteria from
 * DRefStabilityCriteria and DProbeStabilityCriteria.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    [CalibrationTaskProfile(nameof(CalibrationTaskProfileID))]
    public class UserCalibrationTaskProfile : CalibrationTaskProfileBase
    {
        private SensorType _ProbeSensorType;
        private int _PositiveTempRangeParamID;
        private int _NegativeTempRangeParamID;
        public UserCalibrationTaskProfile()
        {
            // nameof yields the literal "CalibrationTaskProfileID", the same string passed to the
            // class attribute.
            CalibrationTaskProfileID = nameof(CalibrationTaskProfileID);
        }

        public SensorType ProbeSensorType
        {
            get => _ProbeSensorType;
            set => SetPropertyValue(ref _ProbeSensorType, value, () => ProbeSensorType);
        }

        public int PositiveTempRangeParamID
        {
            get => _PositiveTempRangeParamID;
            set => SetPropertyValue(ref _PositiveTempRangeParamID, value, () => PositiveTempRangeParamID);
        }

        [JsonIgnore]
        public PositiveTempRangeParam PositiveTempRangeParam
        {
            get => PositiveTempRangeParam.Parse(PositiveTempRangeParamID);
        }

        public int NegativeTempRangeParamID
        {
            get => _NegativeTempRangeParamID;
            set => SetPropertyValue(ref _NegativeTempRangeParamID, value, () => NegativeTempRangeParamID);
        }

        [JsonIgnore]
        public NegativeTempRangeParam NegativeTempRangeParam
        {
            get => NegativeTempRangeParam.Parse(NegativeTempRangeParamID);
        }


        public override void RoundDataDecimalDigits()
        {
            // MeasureConfig must be set before this runs, since it is read without a null check.
            // The reference criterion keeps one more digit than the probe: with DecimalDigits 2
            // the reference is rounded to 3 places and the probe to 2.
            this.RefStabilityCriteria = DecimalDigitsRound.Round(this.DRefStabilityCriteria, this.MeasureConfig.DecimalDigits + 1);
            this.ProbeStabilityCriteria = DecimalDigitsRound.Round(this.DProbeStabilityCriteria, this.MeasureConfig.DecimalDigits);
        }

        public override void UnitConvert(IEnumerable<MeasureInfoConfig> configs)
        {
            var targetMeasureInfoConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);

            // If configs has no temperature entry or MeasureConfig is null, both criteria are left
            // as they were.
            if (targetMeasureInfoConfig != null && MeasureConfig != null)
            {
                // Converts from MeasureConfig.Unit to the target unit with ToOtherUnit_Span,
                // whereas the set point's conversion uses ToOtherUnit.
                this.RefStabilityCriteria = new MetrologyBase.Temperatures.Temperature(this.DRefStabilityCriteria, this.MeasureConfig.Unit).ToOtherUnit_Span(targetMeasureInfoConfig.Unit).Value.ToString();
                this.ProbeStabilityCriteria = new MetrologyBase.Temperatures.Temperature(this.DProbeStabilityCriteria, this.MeasureConfig.Unit).ToOtherUnit_Span(targetMeasureInfoConfig.Unit).Value.ToString();
            }
        }

    }
}
