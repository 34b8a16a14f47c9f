using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Callendar–Van Dusen resistance thermometer with the user's R0, A, B and C (RTDConversionArgs);
    /// without them, a Pt100 with the IEC 60751 coefficients.
    /// </summary>
    public class CVDEquation : PtRTDConverterBase
    {
        private const double IEC_R0 = 100;
        private const double IEC_A = 3.9083E-3;
        private const double IEC_B = -5.775E-7;
        private const double IEC_C = -4.183E-12;

        public CVDEquation(int sensorTypeID, string name, string officalName, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = 1E-7)
            : base(sensorTypeID, name, officalName, double.NaN, double.NaN, electricalUnit, tMin, tMax, temperatureUnit, IEC_R0, isConvertible, precisionLimit) { }

        public override bool IsCustomArgs
        {
            get { return true; }
        }

        private RTDConversionArgs Args
        {
            get { return UserArgs as RTDConversionArgs ?? (RTDConversionArgs)GetSensorDefaultArgs(); }
        }

        public override double TtoE(double t)
        {
            var args = Args;
            return Pt_TtoR(t, args.R0, args.a, args.b, args.c);
        }

        public override double EtoT(double r)
        {
            var args = Args;
            return Pt_RtoT(r, args.R0, args.a, args.b, args.c);
        }

        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            var res = new RTDConversionArgs();
            res.TMin = TMin;
            res.TMax = TMax;
            res.TUnit = TUnit;
            res.R0 = R0;
            res.a = IEC_A;
            res.b = IEC_B;
            res.c = IEC_C;
            return res;
        }
    }
}
