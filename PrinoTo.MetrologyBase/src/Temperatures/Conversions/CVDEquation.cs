using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Callendar–Van Dusen resistance thermometer with the user's R0, A, B and C (RTDConversionArgs);
    /// without them, a Pt100 with the IEC 60751 coefficients.
    /// </summary>
    public class CVDEquation : PtRTDStandardConverter
    {
        public CVDEquation(int sensorTypeID, string name, string officalName, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = 1E-7)
            : base(3.9083E-3, -5.775E-7, -4.183E-12, sensorTypeID, name, officalName, double.NaN, double.NaN, electricalUnit, tMin, tMax, temperatureUnit, 100, isConvertible, precisionLimit) { }
    }
}
