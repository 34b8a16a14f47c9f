/*
 * Reduces one group of RTD readings to a single value e. The mean probe electrical reading is
 * corrected to the nominal set point by the reference's offset times the converter slope for the
 * result's graduation. The outcome is rounded to five decimals.
 */
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase.Conversions;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using PrinoTo.Framework;
using Selbera.Log;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    /// <summary>
    /// 用户校准SetPointSingleGroupData
    /// </summary>
    [CalibrationProbeSetPointSingleGroupData("RTDUserCalibrationProbeSetPointSingleGroupData")]
    public class RTDUserCalibrationProbeSetPointSingleGroupData : UserCalibrationProbeSetPointSingleGroupData
    {
        public RTDUserCalibrationProbeSetPointSingleGroupData()
        {
            CalibrationProbeSetPointSingleGroupDataID = "RTDUserCalibrationProbeSetPointSingleGroupData";
        }

        public override bool Calculate(CalibrationProbeResultBase resultBase)
        {
            try
            {
                if (!base.Calculate(resultBase))
                {
                    return false;
                }

                var result = resultBase as UserCalibrationProbeResult;

                TSensorConverterBase converter = TSensorConverterHelper.GetConverterBase(result.Graduation);

                // Every probe entry must be RTDCollectionData; any other entry gives null and
                // throws. Empty ProbeData or RefData also makes Average throw. All of these end in
                // the catch with e left unchanged.
                double probeElectricity = ProbeData.Average(p =>
                {
                    var vm = p as RTDCollectionData;
                    return vm.DElectricityValue;
                });
                double refTemp = RefData.Average(p => p.DValue);

                //标准器用于校准的温度区间的微分系数
                double C = converter.DC(SetPoint);
                // The reference's offset from the set point, scaled by the slope C, is removed
                // from the probe reading. Example: probe mean 138.60, reference mean 100.20, set
                // point 100 and C of 0.39 give 138.60 - 0.20 x 0.39 = 138.522.
                double value = probeElectricity - ((refTemp - SetPoint) * C);
                e = DecimalDigitsRound.Round(value, _decimalDigits);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                return false;
            }
        }

        public override void ClearData()
        {
            RefData.Clear();
            ProbeData.Clear();
            e = string.Empty;
        }
    }
}
