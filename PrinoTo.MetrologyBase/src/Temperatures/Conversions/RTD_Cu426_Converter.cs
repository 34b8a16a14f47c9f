/*
 * Converts between temperature and resistance for a linear copper sensor, R = R0·(1 + 0.00426·t),
 * and its exact inverse.
 */
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Cu426_Converter : RTDConverterBase
	{
		public RTD_Cu426_Converter() : base() { }
		public RTD_Cu426_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, 
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		public override double EtoT(double r)
		{
			// Example: R0 = 100 and r = 142.6 give 42.6 / 0.426 = 100. Both directions use R0, not
			// R0Value, so user arguments have no effect.
			double temperature = (r - R0) / (R0 * 0.00426);
			return temperature;
		}

		public override double TtoE(double t)
		{
			double resistor = R0 * (1 + 0.00426 * t);
			return resistor;
		}
	}
}
