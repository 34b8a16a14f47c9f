/*
 * Converts between °C and resistance with the two coefficient series as given. Resistance to °C
 * always uses the a series in ln R. °C to resistance uses the b series when it has a nonzero term;
 * otherwise it inverts the a series by Newton's method.
 */
using System;
using Selbera.Domain.Formulae.Calculator;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Thermology;

namespace Selbera.Domain.Formulae.Temperature.NTCS
{
    /// <summary>
    /// Thermistor by polynomials: 1/T = Σ a[i]·(ln R)^i and ln R = Σ b[i]·(1/T)^i, T in kelvin. When
    /// the b series is all zero, R is found from the a series by Newton's method.
    /// </summary>
    public class NTC_Steinhart_Hart3 : TemperatureSensor
    {
        public NTC_Steinhart_Hart3(string id, string sn, string name, string officalName, int electricalUnitId, double tMin, double tMax, double[] a, double[] b)
            : base(id, sn, name, officalName, 0, 0, electricalUnitId, tMin, tMax, TemperatureUnit.C.Id, true)
        {
            CoefficientsA = a;
            CoefficientsB = b;
        }

        public double[] CoefficientsA { get; private set; }
        public double[] CoefficientsB { get; private set; }

        public override double ConvertToTemperature(double elecParam)
        {
            // Horner evaluation gives 1/T in kelvin, and adding AbsoluteZero returns °C; a
            // resistance of 0 or below has no finite ln R.
            return 1 / Polynomial.Evaluate(CoefficientsA, Math.Log(elecParam)) + FixedPoints.AbsoluteZero;
        }

        public override double ConvertToTemperature(params double[] value)
        {
            return ConvertToTemperature(value[0]);
        }

        public override double ConvertToElectrical(double celsius)
        {
            // The same °C-to-kelvin step as in the inverse direction, taken once for both
            // branches.
            double inverseT = 1 / (celsius - FixedPoints.AbsoluteZero);
            // A null b array, or one holding only zeros, falls through to Newton's method.
            if (CoefficientsB != null && CoefficientsB.Any(v => v != 0))
                return Math.Exp(Polynomial.Evaluate(CoefficientsB, inverseT));
            int count;
            // Solves Σ a[i]·x^i = 1/T for x = ln R, starting from ln(1E4), in at most 100 steps
            // with tolerance 1E-12; the derivative is a central difference over ±1E-6. A linear a
            // series reaches the root on the first step. count is not read.
            double lnR = NonlinearEquation.NewtonIterativeMethod(Math.Log(1E4), 100, 1E-12, out count,
                x => Polynomial.Evaluate(CoefficientsA, x) - inverseT,
                x => (Polynomial.Evaluate(CoefficientsA, x + 1E-6) - Polynomial.Evaluate(CoefficientsA, x - 1E-6)) / 2E-6);
            // A NaN from Newton's method stays NaN through Exp.
            return Math.Exp(lnR);
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }
    }
}
