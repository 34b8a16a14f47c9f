/*
 * Holds a resistance R0 and three coefficients a, b and c for a resistance thermometer, plus the
 * temperature range inherited from TSensorConversionArgs. Each property reads and writes a public
 * field directly, with no checks, so writing the field or the property has the same effect.
 */
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class RTDConversionArgs : TSensorConversionArgs
    {
        public double _R0;
        public double _a;
        public double _b;
        public double _c;

        public double R0
        {
            get { return _R0; }
            set { _R0 = value; }
        }

        public double a
        {
            get { return _a; }
            set { _a = value; }
        }

        public double b
        {
            get { return _b; }
            set { _b = value; }
        }

        public double c
        {
            get { return _c; }
            set { _c = value; }
        }
    }
}
