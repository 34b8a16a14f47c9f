/*
 * Platinum sensor converter that feeds its coefficients into the shared Pt_TtoR and Pt_RtoT
 * formulas of PtRTDConverterBase. IsCustomArgs always returns true, so R0Value, A, B and C are
 * taken from UserArgs whenever it is set and from the constants otherwise.
 */
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Pt3910_Converter : PtRTDConverterBase
	{
		#region private		
		private const double PT3910_A = 0.003969;
		private const double PT3910_B = -0.0000005841;
		private const double PT3910_C = -0.00000000000433;

		#endregion

		public double A
		{
			get
			{
				if (IsCustomArgs && UserArgs != null)
				{
					return (UserArgs as RTDConversionArgs).a;
				}
				else
				{
					return PT3910_A;
				}
			}
		}

		public double B
		{
			get
			{
				if (IsCustomArgs && UserArgs != null)
				{
					return (UserArgs as RTDConversionArgs).b;
				}
				else
				{
					return PT3910_B;
				}
			}
		}

		public double C
		{
			get
			{
				if (IsCustomArgs && UserArgs != null)
				{
					return (UserArgs as RTDConversionArgs).c;
				}
				else
				{
					return PT3910_C;
				}
			}
		}

		public override bool IsCustomArgs
		{
			get
			{
				return true;
			}
		}

		public RTD_Pt3910_Converter() : base() { }
		public RTD_Pt3910_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }
		
		public override double TtoE(double t)
		{
			// Example with the defaults and R0Value = 100: t = 100 gives 100·(1 + 0.3969 −
			// 0.005841) ≈ 139.11.
			return Pt_TtoR(t, R0Value, A, B, C);
		}


		public override double EtoT(double r)
		{
			// At or above R0Value the quadratic is inverted directly; below it, Pt_RtoT bisects
			// with C included.
			return Pt_RtoT(r, R0Value, A, B, C);
		}

		public override TSensorConversionArgs GetSensorDefaultArgs()
		{
			var res = new RTDConversionArgs();
			res.TMin = TMin;
			res.TMax = TMax;
			res.TUnit = TUnit;
			// Returns the stored R0 and the built-in constants, not the current user values.
			res.R0 = R0;
			// чтоб всегда можно было обратиться
			res.a = PT3910_A;
			res.b = PT3910_B;
			res.c = PT3910_C;
			return res;
		}
	}
}
