/*
 * Platinum RTD converter with fixed A, B and C. B equals the Pt3916 converter's, while A and C
 * differ. The caller gives R0, ranges and units, and a non-null UserArgs overrides the
 * coefficients.
 */
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Pt3926_Converter : PtRTDStandardConverter
	{
		public RTD_Pt3926_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(0.0039848, -0.000000587, -0.000000000004, sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }
	}
}
