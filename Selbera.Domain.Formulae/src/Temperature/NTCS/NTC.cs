/*
 * Converts between °C and thermistor resistance in closed form in both directions, using the
 * B-value formula; the params overloads use only the first value.
 */
using System;
using Selbera.Domain.Formulae.Calculator;
using Selbera.Domain.Thermology;

namespace Selbera.Domain.Formulae.Temperature.NTCS
{
    /// <summary>
    /// Thermistor by its B value: R = Rn·exp[B(1/T - 1/Tn)], T in kelvin, Tn given in °C.
    /// </summary>
    public class NTC : TemperatureSensor
    {
        public NTC(string id, string sn, string name, string officalName, int electricalUnitId, double tMin, double tMax, double rn, double tn, double b)
            : base(id, sn, name, officalName, 0, 0, electricalUnitId, tMin, tMax, TemperatureUnit.C.Id, true)
        {
            Rn = rn;
            Tn = tn;
            B = b;
        }

        public double Rn { get; private set; }
        public double Tn { get; private set; }
        public double B { get; private set; }

        public override double ConvertToElectrical(double celsius)
        {
            // Subtracting FixedPoints.AbsoluteZero turns both °C values into the kelvin the
            // formula needs; at celsius equal to Tn the exponent is 0 and the result is exactly
            // Rn.
            return Rn * Math.Exp(B * (1 / (celsius - FixedPoints.AbsoluteZero) - 1 / (Tn - FixedPoints.AbsoluteZero)));
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }

        public override double ConvertToTemperature(double elecParam)
        {
            // The formula solved for T: ln(R/Rn)/B + 1/Tn gives 1/T in kelvin, and adding
            // AbsoluteZero back returns °C, so R = Rn returns Tn; a negative resistance makes the
            // logarithm NaN.
            return 1 / (Math.Log(elecParam / Rn) / B + 1 / (Tn - FixedPoints.AbsoluteZero)) + FixedPoints.AbsoluteZero;
        }

        public override double ConvertToTemperature(params double[] value)
        {
            return ConvertToTemperature(value[0]);
        }
    }
}
