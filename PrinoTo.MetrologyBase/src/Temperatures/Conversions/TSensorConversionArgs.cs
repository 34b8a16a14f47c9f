/*
 * Abstract base for sensor conversion parameters. It holds a temperature range TMin to TMax and
 * its unit. The values are stored as given: nothing checks that TMin ≤ TMax or that a unit is set.
 * TSensorTechnicalIndicator.ConvertToConversionArgs returns this type, and returns null by
 * default.
 */
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public abstract class TSensorConversionArgs
    {
        private double _TMin;
        private double _TMax;
        private Unit _TUnit;

        public double TMin
        {
            get { return _TMin; }
            set { _TMin = value; }
        }

        public double TMax
        {
            get { return _TMax; }
            set { _TMax = value; }
        }

        /// <summary>
        /// The unit of temperature
        /// </summary>
        public Unit TUnit
        {
            get { return _TUnit; }
            set { _TUnit = value; }
        }


    }
}
