/*
 * Checks the temperature-sensor conversions: catalogue lookup by sensor constant or by name, and
 * the RTD, thermocouple and thermistor converters in both directions. TtoE goes from temperature
 * to the electrical value and EtoT back again. Most cases round-trip a value and compare to a
 * given number of decimals. Inputs out of range give NaN or ERROR_VALUE, depending on the
 * converter. The least-squares helpers and temperature unit conversion and ranges are checked as
 * well.
 */
using System;
using System.Collections.Generic;
using PrinoTo.MetrologyBase.Conversions;
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using Temperature = PrinoTo.MetrologyBase.Temperatures.Temperature;

namespace Metrology.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void CatalogueGivesPt100WithIecTable()
        {
            // The catalogue's Pt100 with α 0.00385 gives 138.5055 Ω at 100 °C and 18.5201 Ω at
            // −200 °C, and the inverse recovers −200 to 2 decimals.
            RTDConverterBase pt100 = TSensorConverterHelper.GetRTDConversion(SubDUTTypeConstant.T_RTD_PT100_385);
            Assert.Equal(138.5055, pt100.TtoE(100), 4);
            Assert.Equal(18.5201, pt100.TtoE(-200), 4);
            Assert.Equal(-200, pt100.EtoT(18.5201), 2);
            Assert.True(TSensorConverterHelper.IsTC(SubDUTTypeConstant.T_CHEAP_METAL_TC_K));
            Assert.False(TSensorConverterHelper.IsTC(SubDUTTypeConstant.T_RTD_PT100_385));
            // Fixed catalogue sizes, 11 RTD and 15 thermocouple converters; adding or removing a
            // sensor changes these counts.
            Assert.Equal(11, TSensorConverterHelper.GetRTDConverterList().Count);
            Assert.Equal(15, TSensorConverterHelper.GetTCConverterList().Count);
        }

        [Fact]
        public void UnknownSensorIsNull()
        {
            // An unknown constant or an unknown name gives null rather than an exception.
            Assert.Null(TSensorConverterHelper.GetRTDConversion(1));
            Assert.Null(TSensorConverterHelper.GetConverterBase(1));
            Assert.Null(TSensorConverterHelper.GetConverterBase("no such sensor"));
        }

        [Fact]
        public void NameLookupPrefersTheSensorOfThatName()
        {
            // "Pt10" must resolve to Pt10(385) and not to Pt100, so an exact name wins over a
            // longer name that starts with it; "N" resolves to a thermocouple.
            Assert.Equal("Pt10(385)", TSensorConverterHelper.GetConverterBase("Pt10").Name);
            Assert.Equal("Pt100(385)", TSensorConverterHelper.GetConverterBase("Pt100").Name);
            Assert.Equal("N", Assert.IsType<TCConverter>(TSensorConverterHelper.GetConverterBase("N")).Name);
        }

        [Fact]
        public void ThermocoupleConverterAndRange()
        {
            TCConverter k = TSensorConverterHelper.GetTCConversion(SubDUTTypeConstant.T_CHEAP_METAL_TC_K);
            // A type K thermocouple gives 4.096 mV at 100 °C; 1500 °C and 60 mV are outside its
            // range and give NaN.
            Assert.Equal(4.096, k.TtoE(100), 3);
            Assert.True(double.IsNaN(k.TtoE(1500)));
            Assert.True(double.IsNaN(k.EtoT(60)));
        }

        [Fact]
        public void PlatinumCurveWithUserCoefficients()
        {
            // Pt3916 coefficients (A 3.9739e-3, B -5.870e-7, C -4.4e-12), R0 = 100.
            double r = PtRTDConverterBase.Pt_TtoR(-100, 100, 3.9739E-3, -5.870E-7, -4.4E-12);
            // 100 × (1 − 0.39739 − 0.00587 − 0.00088)
            Assert.Equal(59.586, r, 6);
            // The inverse of the user-coefficient curve recovers −100 °C to 2 decimals.
            Assert.Equal(-100, PtRTDConverterBase.Pt_RtoT(r, 100, 3.9739E-3, -5.870E-7, -4.4E-12), 2);
            var pt3926 = TSensorConverterHelper.GetRTDConversion(SubDUTTypeConstant.T_RTD_PT100_3926);
            // The catalogue's Pt100 with α 0.003926 gives 139.26 Ω at 100 °C.
            Assert.Equal(139.26, pt3926.TtoE(100), 2);
        }

        [Fact]
        public void CopperSegmentsFollowR0()
        {
            // Cu10(427) with R0 = 100 instead of 9.035: the segment is chosen by r/R0.
            var cu = new RTD_Cu427_Converter(1, "Cu", "Cu", 0, 0, null, -200, 260, TemperatureUnit.C, 100, true);
            // With R0 = 100, values at −100, 100 and 200 °C within the −200 to 260 range must
            // round-trip to 6 decimals.
            Assert.Equal(-100, cu.EtoT(cu.TtoE(-100)), 6);
            Assert.Equal(200, cu.EtoT(cu.TtoE(200)), 6);
            Assert.Equal(100, cu.EtoT(cu.TtoE(100)), 6);
        }

        [Fact]
        public void NickelInvertedByBisection()
        {
            var ni = TSensorConverterHelper.GetRTDConversion(20023040);
            // R0 is 1000 Ω at 0 °C, and 100 °C round-trips to 4 decimals; 5000 Ω is outside the
            // curve and gives ERROR_VALUE instead of NaN.
            Assert.Equal(1000, ni.TtoE(0), 6);
            Assert.Equal(100, ni.EtoT(ni.TtoE(100)), 4);
            Assert.Equal(TSensorConverterBase.ERROR_VALUE, ni.EtoT(5000));
        }

        [Fact]
        public void NtcByBValue()
        {
            // At the reference resistance (10000 Ω at 25 °C, B 3950) the result is exactly the
            // reference temperature.
            Assert.Equal(25, NTC_Converter.RtoT(10000, 10000, 25, 3950), 9);
            var ntc = new NTC_Converter(1, "NTC", "NTC", 0, 0, null, -40, 125, TemperatureUnit.C, true, 1E-7, 10000, 25, 3950, null);
            // At 0 °C, R = 10000 × exp(3950 × (1/273.15 − 1/298.15)) = 10000 × exp(1.2125) ≈
            // 33620.6 Ω.
            Assert.Equal(33620.6, ntc.TtoE(0), 1);
            Assert.Equal(0, ntc.EtoT(ntc.TtoE(0)), 9);
        }

        [Fact]
        public void ThermistorsWithBOfT_InvertTheirOwnTable()
        {
            // PTC_Converter hands TtoB kelvin, NTC_Converter degrees Celsius.
            var ptc = new PTC_Converter(1, "PTC", "PTC", 0, 0, null, -40, 125, TemperatureUnit.C, true, 1E-7, 100, 298.15, 0.01, k => 0.01 + 1E-5 * (k - 298.15));
            // B varies with temperature here: the PTC's B takes kelvin and the NTC's takes °C, and
            // each must still round-trip 80 °C.
            Assert.Equal(80, ptc.EtoT(ptc.TtoE(80)), 6);
            var ntc = new NTC_Converter(1, "NTC", "NTC", 0, 0, null, -40, 125, TemperatureUnit.C, true, 1E-7, 10000, 25, 3950, c => 3950 + 2 * (c - 25));
            Assert.Equal(80, ntc.EtoT(ntc.TtoE(80)), 6);
        }

        [Fact]
        public void NtcBySteinhartHart()
        {
            // 1/T = A + B·ln R + C·(ln R)³ with ln R = 8: 1E-3 + 2.5E-4·8 + 1E-7·512 = 3.0512E-3 /K.
            var ntc = new NTC_ConverterBySteinhartHart(1, "SH", "SH", 0, 0, null, -40, 125, TemperatureUnit.C, true, 1E-7, 1E-3, 2.5E-4, 1E-7);
            // EtoT takes kilo-ohms while the equation uses ohms, so e^8 Ω is passed as e^8/1000;
            // the expected result is 1/3.0512E-3 − 273.15 ≈ 54.59 °C.
            double kOhm = Math.Exp(8) / 1000;
            Assert.Equal(1 / 3.0512E-3 - 273.15, ntc.EtoT(kOhm), 9);
            Assert.Equal(kOhm, ntc.TtoE(ntc.EtoT(kOhm)), 9);
        }

        [Fact]
        public void NtcCoefficientsByLeastSquares()
        {
            // Four points are generated from the B-value model with B 3950 at 0, 25, 50 and 75 °C,
            // so the fit must recover B = 3950.
            var points = new List<KeyValuePair<double, double>>();
            foreach (double t in new[] { 0.0, 25, 50, 75 })
                points.Add(new KeyValuePair<double, double>(t, NTC_Converter.TtoR(t, 10000, 25, 3950, null)));
            var calculator = new PrinoTo.MetrologyBase.Temperatures.Conversions.NTC.CoefficientCalculator { Rn = 10000, Tn = 25 };
            Assert.True(NTC_Converter.GetCoefficients(calculator, points, out var coefficient));
            Assert.Equal(3950, coefficient.Beta, 6);
        }

        [Fact]
        public void OverdeterminedEquationSolvesLeastSquares()
        {
            // The points (0,1), (1,3) and (2,5) lie exactly on y = 1 + 2x, so the least-squares
            // solution is 1 and 2.
            Assert.True(OverdeterminedEquation.Solve(new double[,] { { 1, 0 }, { 1, 1 }, { 1, 2 } }, new double[] { 1, 3, 5 }, out var x));
            Assert.Equal(1, x[0], 9);
            Assert.Equal(2, x[1], 9);
        }

        [Fact]
        public void TemperatureParseConvertAndRange()
        {
            // 100 °C is 212 °F and 373.15 K, but a span of 100 °C is 180 °F because a span drops
            // the offset.
            Temperature t = Temperature.Parse("100", "℃");
            Assert.Equal(212, t.ToUnit(TemperatureUnit.F).Value, 9);
            Assert.Equal(373.15, t.ToUnit(TemperatureUnit.K).Value, 9);
            Assert.Equal(180, t.ToUnit_Span(TemperatureUnit.F).Value, 9);
            Assert.False(Temperature.TryParse("abc", "℃", out _));
            // The range runs from 0 °C to 212 °F, and its upper bound reads 100 in Celsius; 300 K
            // (26.85 °C) falls inside and 400 K (126.85 °C) outside.
            var range = new TemperatureRange(new Temperature(0, TemperatureUnit.C), new Temperature(212, TemperatureUnit.F));
            Assert.Equal(100, range.Upper.Value, 9);
            Assert.True(range.Contains(new Temperature(300, TemperatureUnit.K)));
            Assert.False(range.Contains(new Temperature(400, TemperatureUnit.K)));
        }
    }
}
