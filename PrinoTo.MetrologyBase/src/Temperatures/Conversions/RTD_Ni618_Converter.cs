/*
 * Converts temperature to resistance for a nickel sensor with a sixth-order polynomial whose t³
 * and t⁵ coefficients are zero. The inverse uses the inherited EtoT overload bounded by −101 and
 * 261.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Ni618_Converter : RTDConverterBase
	{
		public RTD_Ni618_Converter() : base() { }
		public RTD_Ni618_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		private const double NI618_A = 0.005485;
		private const double NI618_B = 0.00000665;
		private const double NI618_C = 0;
		private const double NI618_D = 0.00000000002805;
		private const double NI618_E = 0;
		private const double NI618_F = -0.00000000000000002;

		public override double EtoT(double r)
		{
			return EtoT(r, -101, 261);
		}

		public override double TtoE(double t)
		{
			// Uses R0, not R0Value. Example: R0 = 100 and t = 100 give 100·(1 + 0.5485 + 0.0665 +
			// 0.002805 − 0.00002) ≈ 161.78.
			double resistor = R0 * (1 + NI618_A * t + NI618_B * Math.Pow(t, 2) + NI618_C * Math.Pow(t, 3)
					+ NI618_D * Math.Pow(t, 4) + NI618_E * Math.Pow(t, 5) + NI618_F * Math.Pow(t, 6));
			return resistor;
		}
	}
}
