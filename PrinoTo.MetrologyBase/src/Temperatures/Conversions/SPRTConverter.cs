/*
 * Converts between ohms and temperature for one SPRT. Each call builds a fresh SPRT from
 * SensorParameter and delegates to it, so changes to SensorParameter apply on the next conversion.
 */
using Selbera.Domain.Formulae.Calculator;
using Selbera.Domain.Formulae.Temperature.SPRTS;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Standard platinum resistance thermometer by its ITS-90 certificate (Rtp, deviation coefficients
    /// and sub-ranges): ohms to °C and back.
    /// </summary>
    public class SPRTConverter : TSensorConverterBase
    {
        /// <summary>
        /// Only PrecisionLimit reaches the base. Name, type id, ranges and units keep their
        /// defaults.
        /// </summary>
        public SPRTConverter(SPRTTechnicalIndicator parameter, double precisionLimit)
            : base(precisionLimit)
        {
            SensorParameter = parameter;
        }

        public SPRTTechnicalIndicator SensorParameter { get; set; }

        /// <summary>
        /// Rebuilt on every read, with no caching. SensorParameter must be non-null because its
        /// fields are read directly. Ohm is passed as the unit, with the Ar_TP and Ag_FP fixed
        /// points.
        /// </summary>
        private SPRT Sensor
        {
            get
            {
                var p = SensorParameter;
                return new SPRT(string.Empty, string.Empty, string.Empty, string.Empty, Selbera.Domain.Electricity.ResistanceUnit.Ohm.Id,
                    FixedPoints.Ar_TP, FixedPoints.Ag_FP, p.Rtp, p.W660_323, p.a, p.b, p.c, p.d, p.a4, p.b4, p.LRType, p.HRType);
            }
        }

        public override double TtoE(double t)
        {
            return Sensor.ConvertToElectrical(t);
        }

        public override double EtoT(double r)
        {
            return Sensor.ConvertToTemperature(r);
        }
    }
}
