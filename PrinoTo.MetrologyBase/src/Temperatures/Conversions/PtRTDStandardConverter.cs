using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	/// <summary>
	/// Platinum RTD of a standard curve given by its A, B and C coefficients; the user's R0 and
	/// coefficients take their place when UserArgs is set.
	/// </summary>
	public abstract class PtRTDStandardConverter : PtRTDConverterBase
	{
		private readonly double _A, _B, _C;

		protected PtRTDStandardConverter(double a, double b, double c, int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
		{
			_A = a;
			_B = b;
			_C = c;
		}

		public double A => IsCustomArgs && UserArgs != null ? (UserArgs as RTDConversionArgs).a : _A;

		public double B => IsCustomArgs && UserArgs != null ? (UserArgs as RTDConversionArgs).b : _B;

		public double C => IsCustomArgs && UserArgs != null ? (UserArgs as RTDConversionArgs).c : _C;

		/// <summary>
		/// Always true, so user arguments take effect whenever UserArgs is set.
		/// </summary>
		public override bool IsCustomArgs => true;

		public override double TtoE(double t)
		{
			return Pt_TtoR(t, R0Value, A, B, C);
		}

		public override double EtoT(double r)
		{
			return Pt_RtoT(r, R0Value, A, B, C);
		}

		/// <summary>
		/// The standard coefficients, so defaults are always available.
		/// </summary>
		public override TSensorConversionArgs GetSensorDefaultArgs()
		{
			return new RTDConversionArgs { TMin = TMin, TMax = TMax, TUnit = TUnit, R0 = R0, a = _A, b = _B, c = _C };
		}
	}
}
