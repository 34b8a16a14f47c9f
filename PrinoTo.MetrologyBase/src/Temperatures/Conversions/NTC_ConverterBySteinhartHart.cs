/*
 * Converts between temperature in °C and thermistor resistance using the Steinhart-Hart form 1/T =
 * A + B·lnR + C·(lnR)³. The coefficients A, B and C work in ohms, while the converter's electrical
 * value is in kilo-ohms. Going from temperature to resistance means solving a cubic in lnR, which
 * is done in closed form.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class NTC_ConverterBySteinhartHart : TSensorConverterBase
    {
        public static readonly double AbsoluteZero = -273.15;  // 绝对零度的摄氏温度
        public double ParameterA { get; set; }
        public double ParameterB { get; set; }
        public double ParameterC { get; set; }
        public bool IsSteinhartHart { get; set; }
        public NTC_ConverterBySteinhartHart() { }
        public NTC_ConverterBySteinhartHart(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit,
            double ParameterA, double ParameterB, double ParameterC)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)

        {
            this.ParameterA = ParameterA;
            this.ParameterB = ParameterB;
            this.ParameterC = ParameterC;
        }

        public override double TtoE(double t)
        {
            // The Steinhart-Hart result is in ohms and is divided by 1000 to report kilo-ohms.
            // EtoT multiplies by 1000 to reverse this.
            double R = TtoRBySteinhartHart(t, ParameterA, ParameterB, ParameterC) / 1000;
            if (double.IsNaN(R) || double.IsNegativeInfinity(R) || double.IsPositiveInfinity(R))
            {
                return double.NaN;
            }
            else
                return R;
        }

        public override double EtoT(double ohm)
        {
            double R = RtoTBySteinhartHart(ohm * 1000, ParameterA, ParameterB, ParameterC);
            if (double.IsNaN(R) || double.IsNegativeInfinity(R) || double.IsPositiveInfinity(R))
            {
                return double.NaN;
            }
            else
                return R;
        }

        /// <summary>
        /// This is the same Beta-equation inverse as NTC_Converter.RtoT, kept as a static helper.
        /// Tn is in °C.
        /// </summary>
        public static double RtoT(double ohm, double Rn, double Tn, double B)
        {
            // 参考JJG 618-2012规程：Rt = Rn * exp[B(1/(t+273.15) - 1/(Tn+273.15))]
            double t = 1 / (Math.Log(ohm / Rn) / B + 1 / (Tn - AbsoluteZero));
            return t + AbsoluteZero;
        }
        public static double RtoTBySteinhartHart(double ohm, double A, double B, double C)
        {
            // 计算NTC温度： 热敏电阻器温度-阻值特性方程式为[Steinhart-Hart方程]：1/T = A + BlnR + C(lnR)^3
            double t = 1 / (A + B * Math.Log(ohm) + C * Math.Pow(Math.Log(ohm), 3));
            return t + AbsoluteZero;
        }

        public static double TtoRBySteinhartHart(double celsius, double A, double B, double C)
        {
            // 由 1/T = A + BlnR + C(lnR)^3 按卡尔达诺公式求解 lnR
            var t = celsius - AbsoluteZero;
            // With p = B/C and q = (A − 1/T)/C, the equation is x³ + p·x + q = 0 for x = lnR. Here
            // x is −q/2 and y is √(q²/4 + p³/27). A negative radicand makes y NaN, so TtoE reports
            // NaN.
            var x = -(A - 1 / t) / (2 * C);
            var y = Math.Pow(Math.Pow((A - 1 / t) / (2 * C), 2) + Math.Pow(B / (3 * C), 3), 0.5);
            double u;
            // Math.Pow returns NaN for a negative base with a fractional exponent. The sign is
            // therefore split off to take a real cube root. The same is done for v below.
            if (x + y > 0)
                u = Math.Pow(x + y, 1d / 3);
            else
                u = -Math.Pow(-x - y, 1d / 3);
            double v;
            if (x - y > 0)
                v = Math.Pow(x - y, 1d / 3);
            else
                v = -Math.Pow(y - x, 1d / 3);
            return Math.Exp(u + v);
        }
    }
}
