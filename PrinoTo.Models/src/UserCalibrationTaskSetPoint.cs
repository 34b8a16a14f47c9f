/*
 * Set point for a user calibration task, with a free-text label and two UI flags that both start
 * true. The temperature MeasureConfig chosen by InitializeDataProcessing drives both the rounding
 * and the unit conversion of the set point value.
 */
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase.Temperatures;
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    [CalibrationTaskSetPoint(nameof(UserCalibrationTaskSetPoint))]
    public class UserCalibrationTaskSetPoint : CalibrationTaskSetPointBase
    {

        private string _Labeling;
        private bool _DeleteButtonIsEnable = true;
        private bool _IsCanChange = true;
        public UserCalibrationTaskSetPoint()
        {
            this.CalibrationTaskSetPointID = nameof(UserCalibrationTaskSetPoint);
        }

        public string Labeling
        {
            get => _Labeling;
            set => SetPropertyValue(ref _Labeling, value, () => Labeling);
        }


        public bool DeleteButtonIsEnable
        {
            get => _DeleteButtonIsEnable;
            set => SetPropertyValue(ref _DeleteButtonIsEnable, value, () => DeleteButtonIsEnable);
        }

        public bool IsCanChange
        {
            get => _IsCanChange;
            set => SetPropertyValue(ref _IsCanChange, value, () => IsCanChange);
        }

        public override void InitializeDataProcessing(IEnumerable<MeasureInfoConfig> configs)
        {
            // Takes the first config whose MeasureType is Temperature, or null if there is none.
            this.MeasureConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);
        }
        public override void RoundDataDecimalDigits()
        {
            // MeasureConfig is read without a null check, so InitializeDataProcessing must have
            // found a temperature config first.
            this.SetPointValue = RoundDataHandlerOverAccuracy(DSetPointValue, MeasureConfig.DecimalDigits);
        }

        public override void UnitConvert(IEnumerable<MeasureInfoConfig> configs)
        {
            var targetMeasureInfoConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);

            // The value is converted from MeasureConfig.Unit to the target's unit. MeasureConfig
            // itself is not replaced, and nothing changes when either config is missing.
            if (targetMeasureInfoConfig != null && MeasureConfig != null)
                this.SetPointValue = new Temperature(this.DSetPointValue, this.MeasureConfig.Unit).ToOtherUnit(targetMeasureInfoConfig.Unit).Value.ToString();
        }
    }
}
