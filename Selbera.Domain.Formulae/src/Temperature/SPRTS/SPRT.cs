/*
 * Converts between °C and resistance in two stages. The ratio W = R/Rtp is corrected by this
 * thermometer's deviation function to the reference ratio Wr. The shared reference polynomials
 * then map Wr to temperature. Resistance to °C is direct, but °C to resistance must find W by
 * Newton's method, because the deviation is itself a function of W. The lowercase a, b, c, d, a4,
 * b4 and W660 are per-instance deviation coefficients, while the capital arrays A, B, C, D are
 * static tables.
 */
using System;
using Selbera.Domain.Electricity;
using Selbera.Domain.Formulae.Calculator;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Thermology;

namespace Selbera.Domain.Formulae.Temperature.SPRTS
{
    /// <summary>
    /// Standard platinum resistance thermometer on ITS-90: the reference functions Wr(t) and their
    /// inverses, and the deviation functions W - Wr of the sub-ranges. Resistances in ohms, temperatures
    /// in °C.
    /// </summary>
    public class SPRT : TemperatureSensor
    {
        /// <summary>
        /// Tables stored lowest order first, as Polynomial.Evaluate expects; A and C give Wr from
        /// temperature below and above 0.01 °C, and B and D are their inverses.
        /// </summary>
        private static readonly double[] A = { -2.13534729, 3.18324720, -1.80143597, 0.71727204, 0.50344027, -0.61899395,
            -0.05332322, 0.28021362, 0.10715224, -0.29302865, 0.04459872, 0.11868632, -0.05248134 };
        private static readonly double[] B = { 0.183324722, 0.240975303, 0.209108771, 0.190439972, 0.142648498, 0.077993465,
            0.012475611, -0.032267127, -0.075291522, -0.056470670, 0.076201285, 0.123893204, -0.029201193, -0.091173542,
            0.001317696, 0.026025526 };
        private static readonly double[] C = { 2.78157254, 1.64650916, -0.13714390, -0.00649767, -0.00234444, 0.00511868,
            0.00187982, -0.00204472, -0.00046122, 0.00045724 };
        private static readonly double[] D = { 439.932854, 472.418020, 37.684494, 7.472018, 2.920828, 0.005184, -0.963864,
            -0.188732, 0.191203, 0.049025 };

        /// <summary>
        /// 273.15 turns °C into kelvin, and 273.16 scales the low-range variable so that
        /// ln(T/273.16) is 0 at 0.01 °C.
        /// </summary>
        private const double T273_16 = 273.16;
        private const double T273_15 = 273.15;

        public SPRT(string id, string sn, string name, string officalName, int electricalUnitId, double tMin, double tMax,
            double rtp, double w660, double a, double b, double c, double d, double a4, double b4, SPRT_LR_Type lrType, SPRT_HR_Type hrType)
            : base(id, sn, name, officalName, 0, 0, electricalUnitId, tMin, tMax, TemperatureUnit.C.Id, true)
        {
            Rtp = rtp;
            W660 = w660;
            // These lowercase properties are distinct from the static arrays A, B, C, D, because
            // C# names are case-sensitive.
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
            this.a4 = a4;
            this.b4 = b4;
            LRType = lrType;
            HRType = hrType;
        }

        /// <summary>
        /// Resistances at TMin and TMax, worked out when read (each is a Newton solve).
        /// </summary>
        public override double EMin { get { return ConvertToElectrical(TMin); } }
        /// <summary>
        /// Like EMin, this is recomputed on every read through ConvertToElectrical.
        /// </summary>
        public override double EMax { get { return ConvertToElectrical(TMax); } }

        public double Rtp { get; private set; }
        public double W660 { get; private set; }
        public double a { get; private set; }
        public double b { get; private set; }
        public double c { get; private set; }
        public double d { get; private set; }
        public double a4 { get; private set; }
        public double b4 { get; private set; }
        public SPRT_LR_Type LRType { get; private set; }
        public SPRT_HR_Type HRType { get; private set; }

        #region Reference functions
        /// <summary>
        /// Wr(t) for 0.01 °C ≤ t ≤ 961.78 °C.
        /// </summary>
        public static double TemperatureAboveZeroToWr(double celsius)
        {
            // Maps kelvin onto about [-1, 1]: 0.01 °C gives (273.16 - 754.15)/481 ≈ -1.0000, and
            // 961.78 °C gives about 0.9995.
            double x = (celsius + T273_15 - 754.15) / 481;
            return Polynomial.Evaluate(C, x);
        }

        /// <summary>
        /// Wr(t) for -259.3467 °C ≤ t ≤ 0.01 °C.
        /// </summary>
        public static double TemperatureMinusToWr(double celsius)
        {
            // At 0.01 °C the logarithm is 0 and x = 1; the polynomial yields ln Wr, hence the Exp.
            double x = (Math.Log((celsius + T273_15) / T273_16) + 1.5) / 1.5;
            return Math.Exp(Polynomial.Evaluate(A, x));
        }

        public static double WrToTemperatureAboveZero(double wr)
        {
            // The polynomial value is returned as °C with no offset; Wr = 2.64 puts x at 0,
            // leaving D[0].
            return Polynomial.Evaluate(D, (wr - 2.64) / 1.64);
        }

        public static double WrToTemperatureMinus(double wr)
        {
            // Wr = 1 gives x = (1 - 0.65)/0.35 = 1; the polynomial yields T/273.16, so it is
            // scaled back to kelvin and 273.15 is subtracted to give °C.
            return Polynomial.Evaluate(B, (Math.Pow(wr, 1.0 / 6) - 0.65) / 0.35) * T273_16 - T273_15;
        }
        #endregion

        /// <summary>
        /// W - Wr of this thermometer at the resistance ratio W.
        /// </summary>
        public double Deviation(double w)
        {
            // x is 0 at W = 1, where the a, b and c terms of every form vanish.
            double x = w - 1;
            // Below W = 1 a low-range type takes precedence; with LRType None, the high-range form
            // below also serves W < 1.
            if (w < 1 && LRType != SPRT_LR_Type.None)
            {
                // The low ranges keep their coefficients in a4/b4.
                return LRType == SPRT_LR_Type.A4B4 ? a4 * x + b4 * x * Math.Log(w) : a4 * x + b4 * x * x;
            }
            switch (HRType)
            {
                case SPRT_HR_Type.A6B6C6DW660_323:
                    // The d term counts only above W660 and starts from 0 there, so the function
                    // stays continuous at W660.
                    return a * x + b * x * x + c * x * x * x + (w > W660 ? d * (w - W660) * (w - W660) : 0);
                case SPRT_HR_Type.A7B7C7:
                    return a * x + b * x * x + c * x * x * x;
                case SPRT_HR_Type.A8B8:
                case SPRT_HR_Type.A9B9:
                case SPRT_HR_Type.A5B5:
                    return a * x + b * x * x;
                case SPRT_HR_Type.A10:
                case SPRT_HR_Type.A11:
                    return a * x;
                // An unmatched HRType means no correction, so Wr = W.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Temperature (°C) of the resistance (Ω).
        /// </summary>
        public override double ConvertToTemperature(double elecParam)
        {
            double w = elecParam / Rtp;
            // With zero deviation, R = Rtp gives W = 1 and Wr = 1, which takes the above-zero
            // inverse.
            double wr = w - Deviation(w);
            return wr >= 1 ? WrToTemperatureAboveZero(wr) : WrToTemperatureMinus(wr);
        }

        public override double ConvertToTemperature(params double[] value)
        {
            return ConvertToTemperature(value[0]);
        }

        /// <summary>
        /// Resistance (Ω) at the temperature (°C): W solves W - Deviation(W) = Wr(t).
        /// </summary>
        public override double ConvertToElectrical(double celsius)
        {
            // The branch follows FixedPoints.TPW rather than 0 °C; at or below it the low-range
            // reference function is used.
            double wr = celsius > FixedPoints.TPW ? TemperatureAboveZeroToWr(celsius) : TemperatureMinusToWr(celsius);
            int count;
            // Starts from W = Wr and solves W - Deviation(W) = Wr; the slope is 1 minus a central
            // difference of the deviation over ±1E-6. With zero deviation the first step is 0, so
            // W = Wr at once.
            double w = NonlinearEquation.NewtonIterativeMethod(wr, 100, 1E-12, out count,
                x => x - Deviation(x) - wr, x => 1 - (Deviation(x + 1E-6) - Deviation(x - 1E-6)) / 2E-6);
            return w * Rtp;
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }
    }
}
