/*
 * Converts temperature to resistance for a nickel sensor with a polynomial up to t⁶, of which only
 * the first three terms are nonzero. Resistance to temperature goes through the inherited EtoT
 * overload bounded by −51 and 151.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Ni500_Converter : RTDConverterBase
	{
		public RTD_Ni500_Converter() : base() { }
		public RTD_Ni500_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		private const double NI1000_A = 0.004427;
		private const double NI1000_B = 0.000005172;
		private const double NI1000_C = 0.000000005585;
		private const double NI1000_D = 0;
		private const double NI1000_E = 0;
		private const double NI1000_F = 0;		

		public override double EtoT(double r)
		{
			return EtoT(r, -51, 151);
		}

		public override double TtoE(double t)
		{			
			// Uses R0 directly, so user arguments have no effect. Example: R0 = 100 and t = 100
			// give 100·(1 + 0.4427 + 0.05172 + 0.005585) ≈ 150.0.
			double resistor = R0 * (1 + NI1000_A * t + NI1000_B * Math.Pow(t, 2) + NI1000_C * Math.Pow(t, 3) + NI1000_D * Math.Pow(t, 4)
					+ NI1000_E * Math.Pow(t, 5) + NI1000_F * Math.Pow(t, 6));			
			return resistor;
		}
	}
}
