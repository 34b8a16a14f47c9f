using System;
using Selbera.Domain.Electricity;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Thermology;

namespace Selbera.Domain.Formulae.Temperature.RTDS
{
    /// <summary>
    /// Callendar–Van Dusen resistance thermometer: R(t) = R0[1 + At + Bt² + C(t - 100)t³], the C term
    /// only below 0 °C. Resistances in ohms, temperatures in °C.
    /// </summary>
    public class CVDEquation : TemperatureSensor
    {
        public CVDEquation(string id, string sn, string name, double r0, double a, double b, double c)
            : base(id, sn, name, name, 0, 0, ResistanceUnit.Ohm.Id, -200, 850, TemperatureUnit.C.Id, true)
        {
            R0 = r0;
            A = a;
            B = b;
            C = c;
            EMin = ConvertToElectrical(TMin);
            EMax = ConvertToElectrical(TMax);
        }

        public double R0 { get; private set; }
        public double A { get; private set; }
        public double B { get; private set; }
        public double C { get; private set; }

        public override double ConvertToElectrical(double celsius)
        {
            double t = celsius;
            double ratio = 1 + A * t + B * t * t;
            if (t < 0)
                ratio += C * (t - 100) * t * t * t;
            return R0 * ratio;
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }

        /// <summary>
        /// At or above R0 the quadratic is solved directly; below it Newton's method solves the quartic.
        /// </summary>
        public override double ConvertToTemperature(double elecParam)
        {
            double r = elecParam;
            double t = B == 0 ? (r / R0 - 1) / A : (-A + Math.Sqrt(A * A - 4 * B * (1 - r / R0))) / (2 * B);
            if (r >= R0)
                return t;
            int count;
            return NonlinearEquation.NewtonIterativeMethod(t, 100, 1E-10, out count,
                x => ConvertToElectrical(x) - r,
                x => R0 * (A + 2 * B * x + C * (4 * x * x * x - 300 * x * x)));
        }

        public override double ConvertToTemperature(params double[] value)
        {
            return ConvertToTemperature(value[0]);
        }
    }
}
