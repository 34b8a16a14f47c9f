/*
 * Builds indication-calibration points, each holding groups with one probe reading and one
 * reference reading, and runs IndicationCalibrationProbeResult.Calculate on them. The tests check
 * the signed deviation, the pass verdict against the matching criterion, the overall verdict and
 * the linear correction it produces. Calibration points are judged by
 * CalibrationPointDeviationCriteria and check points by VerificationPointDeviationCriteria.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Models;
using Selbera.Domain.Thermology;

namespace Models.Tests
{
    public class ResultTests
    {
        /// <summary>
        /// Marks both the group and the point as calibration points. Readings stay strings, as they
        /// are stored.
        /// </summary>
        private static IndicationCalibrationProbeSetPointData Point(string setPoint, string probe, string reference)
        {
            var group = new IndicationCalibrationProbeSetPointSingleGroupData
            {
                SetPointType = IndicationCalibrationTaskSetPointType.CalPoint,
                ProbeData = new ObservableCollection<CollectionDataBase> { new ThermometerCollectionData { Value = probe } },
                RefData = new ObservableCollection<CollectionDataBase> { new ThermometerCollectionData { Value = reference } },
            };
            return new IndicationCalibrationProbeSetPointData
            {
                SetPoint = setPoint,
                SetPointType = IndicationCalibrationTaskSetPointType.CalPoint,
                SingleGroupData = new ObservableCollection<CalibrationProbeSetPointSingleGroupDataBase> { group },
            };
        }

        [Fact]
        public void IndicationErrorVerdictAndCorrection()
        {
            // The deviation is probe minus reference. For the first point, 100.20 − 100.00 = 0.2 ≤
            // 0.5 passes; for the second, 200.80 − 200.10 = 0.7 > 0.5 fails.
            var inside = Point("100", "100.20", "100.00");
            var outside = Point("200", "200.80", "200.10");
            var result = new IndicationCalibrationProbeResult
            {
                DecimalDigits = 2,
                CalibrationPointDeviationCriteria = "0.5",
                Unit = TemperatureUnit.C,
                SetPointDatas = new ObservableCollection<CalibrationProbeSetPointDataBase> { inside, outside },
            };
            Assert.True(result.Calculate());
            Assert.Equal(0.2, inside.DDeviation, 9);
            Assert.True(inside.IsPassed);
            Assert.Equal(0.7, outside.DDeviation, 9);
            Assert.False(outside.IsPassed);
            // A single failing point fails the whole result.
            Assert.False(result.IsPassed);
            var linear = Assert.IsType<LinearParameter>(result.CalibrationParameter);
            // The correction values are the negated deviations, in set point order.
            Assert.Equal(new[] { -0.2, -0.7 }, linear.Data.Points.Select(p => p.CalibrationValue).ToArray());
        }

        [Fact]
        public void CheckPointIsJudgedByItsLargestDeviation()
        {
            var check = Point("300", "300.10", "300.40");
            // Adds a second group to the same point. Its deviations are 300.10 − 300.40 = −0.3 and
            // 300.50 − 300.40 = +0.1.
            check.SingleGroupData.Add(Point("300", "300.50", "300.40").SingleGroupData[0]);
            // Only the point's type is switched; its groups still say CalPoint, and only the
            // verification criterion is set.
            check.SetPointType = IndicationCalibrationTaskSetPointType.CheckPoint;
            var result = new IndicationCalibrationProbeResult
            {
                DecimalDigits = 2,
                VerificationPointDeviationCriteria = "0.2",
                Unit = TemperatureUnit.C,
                SetPointDatas = new ObservableCollection<CalibrationProbeSetPointDataBase> { check },
            };
            result.Calculate();
            // The larger deviation by magnitude is kept with its sign, −0.3. Since |−0.3| > 0.2,
            // the point fails.
            Assert.Equal(-0.3, check.DDeviation, 9);
            Assert.False(check.IsPassed);
        }

        [Fact]
        public void NoReadingsNoResult()
        {
            var empty = new IndicationCalibrationProbeSetPointData
            {
                SetPoint = "100",
                SingleGroupData = new ObservableCollection<CalibrationProbeSetPointSingleGroupDataBase> { new IndicationCalibrationProbeSetPointSingleGroupData() },
            };
            var result = new IndicationCalibrationProbeResult { SetPointDatas = new ObservableCollection<CalibrationProbeSetPointDataBase> { empty } };
            // A point whose only group has no readings gives false, and so does a result with
            // nothing set at all.
            Assert.False(result.Calculate());
            Assert.False(new IndicationCalibrationProbeResult().Calculate());
        }
    }
}
