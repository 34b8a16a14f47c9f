/*
 * Checks how certificate and technical-indicator data become temperature converters. Standard S
 * and B thermocouples, RTDs and SPRTs each give a converter whose TtoE and EtoT are compared with
 * table values shifted by the certificate deviations. Further tests cover sensor type codes, the
 * PTC formula, blackbody corrections, the data collectors' stability and peak trimming, and
 * temperature range equality across units.
 */
using System;
using System.Threading;
using PrinoTo.MetrologyBase;
using PrinoTo.MetrologyBase.Conversions;
using PrinoTo.MetrologyBase.TechnicalIndicator;
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Formulae.Temperature.SPRTS;
using Selbera.Domain.Formulae.Temperature.TCS;
using Selbera.Domain.Thermology;
using Selbera.Exceptions.Domain;
using Temperature = PrinoTo.MetrologyBase.Temperatures.Temperature;

namespace Metrology.Tests
{
    public class SpecificationTests
    {
        [Fact]
        public void StandardSThermocoupleFollowsCertificate()
        {
            // Certificate emfs 0.010 mV above the table at the zinc, aluminium and copper points.
            var indicator = new STCTechnicalIndicator
            {
                Zinc = TC.S.ConvertToElectrical(STCTechnicalIndicator.ZINC_POINT) + 0.010,
                Aluminum = TC.S.ConvertToElectrical(STCTechnicalIndicator.ALUMINUM_POINT) + 0.010,
                Copper = TC.S.ConvertToElectrical(STCTechnicalIndicator.COPPER_POINT) + 0.010,
            };
            TSensorConverterBase converter = indicator.GetConverter();
            // At a certificate point the converter returns the certificate emf rather than the
            // table emf, and EtoT inverts it back to the point temperature.
            Assert.Equal(indicator.Aluminum, converter.TtoE(STCTechnicalIndicator.ALUMINUM_POINT), 9);
            Assert.Equal(STCTechnicalIndicator.ALUMINUM_POINT, converter.EtoT(indicator.Aluminum), 3);
            // Below 400 °C the zinc-point deviation is scaled linearly: half of it at half the zinc temperature.
            double half = STCTechnicalIndicator.ZINC_POINT / 2;
            Assert.Equal(TC.S.ConvertToElectrical(half) + 0.005, converter.TtoE(half), 9);
        }

        [Fact]
        public void StandardBThermocoupleFollowsCertificate()
        {
            var indicator = new BTCTechnicalIndicator();
            // Only the 1300 °C certificate value is set, and the converter must reproduce its
            // +0.020 mV deviation there.
            indicator.C1300 = TC.B.ConvertToElectrical(1300) + 0.020;
            TSensorConverterBase converter = indicator.GetConverter();
            Assert.Equal(indicator.C1300, converter.TtoE(1300), 6);
            Assert.Equal(1300, converter.EtoT(indicator.C1300), 3);
        }

        [Fact]
        public void RtdIndicatorGivesUserConverter()
        {
            // R0 of 100.02 Ω is 1.0002 times the nominal 100 Ω, with the IEC coefficients, so the
            // resistance at 100 °C scales to 138.5055·1.0002.
            var indicator = new RTDTechnicalIndicator { R0 = 100.02, a = 3.9083E-3, b = -5.775E-7, c = -4.183E-12 };
            RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(SubDUTTypeConstant.T_RTD_PT100_385);
            // The base converter is chosen by sub-type code and takes the indicator's coefficients
            // as UserArgs.
            converter.UserArgs = indicator.ConvertToConversionArgs();
            Assert.Equal(138.5055 * 1.0002, converter.TtoE(100), 4);
            Assert.Equal(RTDWireType.Wire4, RTDWireType.Parse(30));
        }

        [Fact]
        public void SprtIndicatorConverts()
        {
            var indicator = new SPRTTechnicalIndicator { Rtp = 25.5, a = -1.2E-4, b = -2.7E-5, a4 = -1.19E-4, b4 = -4E-6, HRType = SPRT_HR_Type.A8B8, LRType = SPRT_LR_Type.A4B4 };
            TSensorConverterBase converter = indicator.GetConverter();
            // At the triple point, 0.01 °C, W is 1 and the deviation terms vanish, so the
            // converter returns Rtp.
            Assert.Equal(25.5, converter.TtoE(0.01), 6);
            // The ITS-90 inverse functions agree with the reference functions within 0.13 mK.
            Assert.Equal(-50, converter.EtoT(converter.TtoE(-50)), 3);
            // 300 °C lies in the range above 0 °C that uses a and b, while −50 °C lies below 0 °C
            // and uses a4 and b4.
            Assert.Equal(300, converter.EtoT(converter.TtoE(300)), 3);
        }

        [Fact]
        public void SubTypeCodesClassify()
        {
            Assert.True(SubDUTTypeConstant.IsTc(SubDUTTypeConstant.T_NOBLE_METAL_TC_B));
            Assert.False(SubDUTTypeConstant.IsTc(SubDUTTypeConstant.T_RTD_PT100_385));
            Assert.True(SubDUTTypeConstant.IsRTD(SubDUTTypeConstant.T_RTD_PT100_385));
        }

        [Fact]
        public void PtcByCoefficient()
        {
            // Rtn 100 Ω at 298.15 K, Bp 0.01/K: 100·e Ω is 100 K warmer, 125 °C.
            Assert.Equal(125, PTC_Converter.RtoT(100 * Math.E, 100, 298.15, 0.01), 9);
            // The inverse uses the same numbers: e^(0.01·100) = e, so 125 °C gives 100·e Ω.
            Assert.Equal(100 * Math.E, PTC_Converter.TtoR(125, 100, 298.15, 0.01, null), 9);
        }

        [Fact]
        public void BlackbodyCorrections()
        {
            // 126.85 °C is 400 K and −73.15 °C is 200 K, the two temperatures in the worked value
            // below.
            var refTemp = new Temperature(126.85, TemperatureUnit.C);
            var enTemp = new Temperature(-73.15, TemperatureUnit.C);
            // With emissivity 1 the light temperature equals the reference temperature.
            Assert.Equal(126.85, BlackbodyTemperatureConverter.GetBlackbodyLightTemperature(1, refTemp, enTemp).Value, 9);
            // With 0.95, and a reference 200 K hotter than the surroundings, the correction comes
            // out negative.
            Assert.True(BlackbodyTemperatureConverter.GetBlackbodyCorrectionValue(0.95, refTemp, enTemp) < 0);
            // (0.5·400⁴ + 0.5·200⁴)^¼ = 341.495 K with the probe's emissivity 1.
            Assert.Equal(341.495 - 273.15, BlackbodyTemperatureConverterV2.GetBlackbodyLightTemperature(0.5, 1, refTemp, enTemp).Value, 3);
        }

        [Fact]
        public void CollectorBecomesStable()
        {
            // Four readings 400 ms apart fill the 1 s window; a gap would have to exceed the whole
            // window before the collector starts over, and the count limit keeps all four.
            var collector = new DataCollector(0.1, 4, TimeSpan.FromSeconds(1));
            foreach (double v in new[] { 1.00, 1.05, 1.02, 1.03 })
            {
                if (v != 1.00)
                    Thread.Sleep(400);
                collector.Add(v);
            }
            Assert.True(collector.IsStable);
            // All four readings are kept: their spread is 1.05 − 1.00 = 0.05 and their mean is
            // 4.10/4 = 1.025.
            Assert.Equal(0.05, collector.ActualFluctuateValue, 9);
            Assert.Equal(1.025, collector.Average, 9);
            collector.Add(1.5);
            // Any kept set that includes 1.5 spreads by at least 1.5 − 1.05 = 0.45, so the
            // collector is no longer stable.
            Assert.False(collector.IsStable);
        }

        [Fact]
        public void CollectorTrimsPeaks()
        {
            var collector = new DataCollector(1, 30, TimeSpan.FromHours(1), true);
            for (int i = 1; i <= 11; i++)
                collector.Add(i);
            // 11 readings: the largest and smallest are dropped, then a third at each end for the result.
            Assert.Equal(9, collector.AvailableDataList.Count);
            // After dropping 1 and 11, the values 2 to 10 remain, so Max is 10.
            Assert.Equal(10, collector.Max);
            // 9/3 = 3 values are cut at each end, leaving 5, 6 and 7 with mean 6.
            Assert.Equal(6, collector.Result, 9);
        }

        [Fact]
        public void TimeSpanCollectorStatistics()
        {
            var collector = new TimeSpanDataCollector(2, TimeSpan.FromHours(1));
            collector.Add(2);
            collector.Add(4);
            collector.Add(9);
            // Average is (2 + 4 + 9)/3 = 5.
            Assert.Equal(5, collector.Average, 9);
            // Middle is (2 + 9)/2 = 5.5, the midpoint of the extremes, not the median 4.
            Assert.Equal(5.5, collector.Middle, 9);
            Assert.True(collector.IsFull() == false);
        }

        [Fact]
        public void RangesOfDifferentKindsDoNotCompare()
        {
            var range = new TemperatureRange(0, 100, TemperatureUnit.C);
            // Equality holds across units: 0–100 °C and 32–212 °F are the same interval, and its
            // span in °F is 180.
            Assert.Equal(new TemperatureRange(32, 212, TemperatureUnit.F), range);
            Assert.Equal(180, range.ToUnit(TemperatureUnit.F).GetSpan(), 9);
            // Comparing with a range of another type throws CalculateException instead of
            // returning false.
            Assert.Throws<CalculateException>(() => range == new OtherRange());
        }

        /// <summary>
        /// A minimal range type that uses temperature units, so it differs from TemperatureRange
        /// only by its type.
        /// </summary>
        private class OtherRange : PhysicalQuantityRange
        {
            public override Selbera.Domain.DomainUnitCollectionBase UnitCollection => TemperatureUnitCollection.Units;
            public override Selbera.Domain.PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Selbera.Domain.Unit unit) => new Temperature(lowerValue, unit);
            public override PhysicalQuantityRange CreatePhysicalQuantityRange(Selbera.Domain.PhysicalQuantity lower, Selbera.Domain.PhysicalQuantity upper) => new OtherRange();
        }
    }
}
