/*
 * Builds RTD user-calibration points where the probe reading is a resistance and the reference
 * reading is the set point itself. It then checks that UserCalibrationProbeResult.Calculate fits
 * ITS-90 coefficients from them. The resistances come from an SPRT model with known coefficients,
 * so the fit should recover those coefficients.
 */
using System.Collections.ObjectModel;
using PrinoTo.Configuration;
using PrinoTo.Models;
using Selbera.Domain.Formulae.Temperature.SPRTS;

namespace Models.Tests
{
    public class UserCalibrationTests
    {
        /// <summary>
        /// The "R" format keeps each double's full precision in the reading strings. The set point
        /// is stored as a double on the group and as a string on the point.
        /// </summary>
        private static UserCalibrationProbeSetPointData Point(double setPoint, double ohm)
        {
            var group = new RTDUserCalibrationProbeSetPointSingleGroupData
            {
                SetPoint = setPoint,
                ProbeData = new ObservableCollection<CollectionDataBase> { new RTDCollectionData { ElectricityValue = ohm.ToString("R") } },
                RefData = new ObservableCollection<CollectionDataBase> { new ThermometerCollectionData { Value = setPoint.ToString("R") } },
            };
            return new UserCalibrationProbeSetPointData
            {
                SetPoint = setPoint.ToString(),
                SingleGroupData = new ObservableCollection<CalibrationProbeSetPointSingleGroupDataBase> { group },
            };
        }

        [Fact]
        public void RtdCalibrationGivesIts90Coefficients()
        {
            // A thermometer with Rtp 100 Ω and a8 = -1.2e-4, b8 = -2.7e-5 read at the reference temperatures.
            var sprt = new SPRT("", "", "", "", 1001, 0.01, 419.527, 100, 0, -1.2E-4, -2.7E-5, 0, 0, 0, 0, SPRT_LR_Type.None, SPRT_HR_Type.A8B8);
            var result = new UserCalibrationProbeResult
            {
                SensorType = SensorType.RTD,
                Graduation = "Pt100(385)",
                PositiveTempRangeParamID = PositiveTempRangeParam.A8B8.Id,
                NegativeTempRangeParamID = NegativeTempRangeParam.None.Id,
                SetPointDatas = new ObservableCollection<CalibrationProbeSetPointDataBase>
                {
                    Point(0.01, sprt.ConvertToElectrical(0.01)),
                    Point(231.928, sprt.ConvertToElectrical(231.928)),
                    Point(419.527, sprt.ConvertToElectrical(419.527)),
                },
            };
            Assert.True(result.Calculate());
            var its90 = Assert.IsType<ITS90Parameter>(result.CalibrationParameter);
            // Rtp is compared to 4 decimals, and A and B to 6.
            Assert.Equal(100, its90.Rtp.CoeffValue, 4);
            Assert.Equal(-0.00012, its90.A.CoeffValue, 6);
            Assert.Equal(-0.000027, its90.B.CoeffValue, 6);
        }

        [Fact]
        public void RtdCalibrationNeedsTheTriplePoint()
        {
            var result = new UserCalibrationProbeResult
            {
                SensorType = SensorType.RTD,
                Graduation = "Pt100(385)",
                SetPointDatas = new ObservableCollection<CalibrationProbeSetPointDataBase> { Point(100, 138.5) },
            };
            // With a single 100 °C point, no triple point and no range parameters set, Calculate
            // returns false.
            Assert.False(result.Calculate());
        }
    }
}
