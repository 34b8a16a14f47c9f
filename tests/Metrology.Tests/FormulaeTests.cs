/*
 * Checks coefficient fitting for platinum resistance thermometers, SPRTs and NTC thermistors by
 * round trip. A sensor with known coefficients produces resistances at chosen temperatures, and
 * the calculator fits them. The test then compares the fitted coefficients, or the fitted sensor's
 * inverse, with the originals. Further tests check the ITS-90 reference functions at fixed points,
 * removal of triple-point drift, zero-power extrapolation and the self-heating figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Formulae.Calculator;
using Selbera.Domain.Formulae.Temperature.NTCS;
using Selbera.Domain.Formulae.Temperature.RTDS;
using Selbera.Domain.Formulae.Temperature.SPRTS;

namespace Metrology.Tests
{
    public class FormulaeTests
    {
        [Fact]
        public void CvdCoefficientsFromIecPoints()
        {
            // R0 is 100 Ω with the IEC 60751 A, B and C. The third argument of Assert.Equal is the
            // number of decimal places compared.
            var pt = new CVDEquation("", "", "", 100, 3.9083E-3, -5.775E-7, -4.183E-12);
            // The points below 0 °C are needed because the C term acts only there; without them C
            // could not be fitted.
            PointValue[] points = new[] { 0.0, 100, 200, 400, -100, -200 }.Select(t => new PointValue(t, pt.ConvertToElectrical(t))).ToArray();
            Assert.True(CVDCoefficientCalculator.GetCoefficients(points, out var paramDes, out var sensor));
            Assert.Equal(3.9083E-3, sensor.A, 9);
            Assert.Equal(-5.775E-7, sensor.B, 11);
            Assert.Equal(-4.183E-12, sensor.C, 14);
            Assert.Equal(100, paramDes.First(p => p.Description == "R0").ParamValue, 9);
            Assert.Equal(-100, sensor.ConvertToTemperature(pt.ConvertToElectrical(-100)), 6);
        }

        [Fact]
        public void CvdCalculationHandsResultsToCaller()
        {
            var pt = new CVDEquation("", "", "", 100, 3.9083E-3, -5.775E-7, -4.183E-12);
            Func<double, PointValue[]> at = t => new[] { new PointValue(t, pt.ConvertToElectrical(t)) };
            // One point each at 0, 100, 400 and −100 °C gives four points for the four unknowns
            // R0, A, B and C.
            Assert.True(CVDCoefficientCalculator.CalculationOfCoefficients(at(0), at(100), at(400), at(-100), out var paramDes, out var sensor));
            Assert.Equal(3.9083E-3, paramDes.First(p => p.Description == "A").ParamValue, 9);
            // 138.5055 Ω is the Pt100 resistance at 100 °C for these coefficients.
            Assert.Equal(138.5055, sensor.ConvertToElectrical(100), 4);
        }

        [Fact]
        public void Its90ReferenceFunctionAtFixedPoints()
        {
            // Checks the W_r values of the ITS-90 reference functions at the zinc freezing and
            // mercury triple points, then the inverse functions at the aluminium freezing and
            // argon triple points.
            Assert.Equal(2.56891730, SPRT.TemperatureAboveZeroToWr(FixedPoints.Zn_FP), 7);
            Assert.Equal(0.84414211, SPRT.TemperatureMinusToWr(FixedPoints.Hg_TP), 7);
            Assert.Equal(FixedPoints.Al_FP, SPRT.WrToTemperatureAboveZero(3.37600860), 3);
            Assert.Equal(FixedPoints.Ar_TP, SPRT.WrToTemperatureMinus(0.21585975), 3);
        }

        private static SPRT Thermometer()
        {
            // The range runs from the argon triple point to the zinc freezing point in °C. The
            // fits below must give back this sensor's Rtp 25.5, a8 −1.2E-4 and b4 −4E-6.
            return new SPRT("", "", "", "", 1001, -189.3442, 419.527, 25.5, 0, -1.2E-4, -2.7E-5, 0, 0, -1.19E-4, -4E-6, SPRT_LR_Type.A4B4, SPRT_HR_Type.A8B8);
        }

        [Fact]
        public void SprtCoefficientsFromFixedPoints()
        {
            SPRT sprt = Thermometer();
            Func<double, PointValue> at = t => new PointValue(t, sprt.ConvertToElectrical(t));
            PointValue[] all = { at(0.01), at(FixedPoints.Sn_FP), at(FixedPoints.Zn_FP), at(FixedPoints.Hg_TP), at(FixedPoints.Ar_TP) };
            // The index lists pick the triple point (0), the high-range points (Sn and Zn, two for
            // the two A8B8 coefficients) and the low-range points (Hg and Ar for A4B4).
            Assert.True(SPRTCoefficientCalculator.GetCoefficients(all, new[] { 0 }, new[] { 1, 2 }, new[] { 3, 4 }, SPRT_HR_Type.A8B8, SPRT_LR_Type.A4B4, out var paramDes, out var fitted));
            Assert.Equal(25.5, paramDes.First(p => p.Description == "Rtp").ParamValue, 6);
            Assert.Equal(-1.2E-4, paramDes.First(p => p.Description == "a8").ParamValue, 7);
            Assert.Equal(-4E-6, paramDes.First(p => p.Description == "b4").ParamValue, 7);
            Assert.Equal(100, fitted.ConvertToTemperature(sprt.ConvertToElectrical(100)), 4);
        }

        [Fact]
        public void SprtFixedPointsTakeOutTheTriplePointDrift()
        {
            SPRT sprt = Thermometer();
            // The triple point read 25.500 Ω before and 25.502 Ω after the fixed points, which were read with Rtp 25.501 Ω.
            Func<double, PointValue> at = t => new PointValue(t, sprt.ConvertToElectrical(t) / 25.5 * 25.501);
            PointValue[] all = { new PointValue(0.01, 25.500), at(FixedPoints.Sn_FP), at(FixedPoints.Zn_FP), at(FixedPoints.Hg_TP), at(FixedPoints.Ar_TP), new PointValue(0.01, 25.502) };
            Assert.True(SPRTCoefficientCalculator.GetFixedCoefficients(all, new List<int> { 0, 5 }, new List<int> { 1, 2 }, new List<int> { 3, 4 }, SPRT_HR_Type.A8B8, SPRT_LR_Type.A4B4, out var paramDes, out _, out _));
            Assert.Equal(-1.2E-4, paramDes.First(p => p.Description == "a8").ParamValue, 7);
            Assert.Equal(-4E-6, paramDes.First(p => p.Description == "b4").ParamValue, 7);
        }

        [Fact]
        public void SprtZeroPowerRemovesSelfHeating()
        {
            SPRT sprt = Thermometer();
            // Self-heating raises the resistance by 1E-5 of it at 1 mA and by twice that at √2 mA (twice the power).
            double[] t = { 0.01, FixedPoints.Sn_FP, FixedPoints.Zn_FP, FixedPoints.Hg_TP, FixedPoints.Ar_TP };
            // Power goes with the square of the current, so √2 mA doubles it. Extrapolating
            // linearly to zero power, 2·R(1 mA) − R(√2 mA) = R·(2 + 2E-5 − 1 − 2E-5) = R, the
            // unheated resistance.
            PointValue[] at1mA = t.Select(x => new PointValue(x, sprt.ConvertToElectrical(x) * (1 + 1E-5))).ToArray();
            PointValue[] atRoot2mA = t.Select(x => new PointValue(x, sprt.ConvertToElectrical(x) * (1 + 2E-5))).ToArray();
            Assert.True(SPRTCoefficientCalculator.GetZeroPowerFixedCoefficients(at1mA, atRoot2mA, new List<int> { 0 }, new List<int> { 1, 2 }, new List<int> { 3, 4 }, SPRT_HR_Type.A8B8, SPRT_LR_Type.A4B4, out var paramDes, out _, out var fitted));
            Assert.Equal(-1.2E-4, paramDes.First(p => p.Description == "a8").ParamValue, 7);
            Assert.Equal(100, fitted.ConvertToTemperature(sprt.ConvertToElectrical(100)), 4);
        }

        [Fact]
        public void SprtFitFailsWithTooFewPoints()
        {
            SPRT sprt = Thermometer();
            PointValue[] all = { new PointValue(0.01, 25.5), new PointValue(FixedPoints.Zn_FP, sprt.ConvertToElectrical(FixedPoints.Zn_FP)) };
            // A8B8 needs two high-range points but only one is given, so the fit reports failure.
            Assert.False(SPRTCoefficientCalculator.GetCoefficients(all, new[] { 0 }, new[] { 1 }, new int[0], SPRT_HR_Type.A8B8, SPRT_LR_Type.None, out _, out _));
        }

        [Fact]
        public void SelfHeatingInMillikelvin()
        {
            // Gives dW_r/dt near the triple point, by a central difference over ±0.001 °C.
            double slope = (SPRT.TemperatureAboveZeroToWr(0.011) - SPRT.TemperatureAboveZeroToWr(0.009)) / 0.002;
            var low = new[] { new PointValue(0.01, 25.5) };
            // Raising W by slope·0.002 imitates a 0.002 °C rise, which the two methods must report
            // as 2 mK and 0.002 °C.
            var high = new[] { new PointValue(0.01, 25.5 * (1 + slope * 0.002)) };
            Assert.Equal(2, SPRTCoefficientCalculator.GetSelfHeatMilliKelvin(low, high), 3);
            Assert.Equal(0.002, SPRTCoefficientCalculator.GetSelfHeatCelsius(low[0], high[0]), 6);
        }

        [Fact]
        public void ThermistorBAndSteinhartHart()
        {
            var ntc = new NTC("", "", "", "", 1001, -40, 125, 10000, 25, 3950);
            PointValue[] points = new[] { 25.0, 0, 50, 75 }.Select(t => new PointValue(t, ntc.ConvertToElectrical(t))).ToArray();
            // The points come from an NTC of 10 kΩ at 25 °C with B 3950, so the B fit must return
            // 3950.
            Assert.True(ThermistorCoefficientCalculator.GetCoefficients(points, 0, out var paramDes, out var fitted));
            Assert.Equal(3950, fitted.B, 6);
            Assert.True(ThermistorCoefficientCalculator.GetCoefficients(points, 3, true, out _, out var sh));
            // The second fit is checked only to one decimal, by converting the resistance at 50 °C
            // back.
            Assert.Equal(50, sh.ConvertToTemperature(ntc.ConvertToElectrical(50)), 1);
            // A single point is too few, so the fit returns false.
            Assert.False(ThermistorCoefficientCalculator.GetCoefficients(points.Take(1).ToArray(), 0, out _, out NTC none));
        }
    }
}
