/*
 * Converts temperature to resistance for a nickel sensor, using a quadratic below 100 and adding a
 * C·(t − 100)·t² term from 100 upward. The inverse uses the inherited EtoT overload bounded by
 * −101 and 261. IsCustomArgs always returns true, so R0Value, A, B and C come from UserArgs
 * whenever it is set.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Ni617_Converter : RTDConverterBase
	{
		#region private
		private const double NI617_A = 0.0054963;
		private const double NI617_B = 0.0000067556;
		private const double NI617_C = 0.0000000092004;
		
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
					return NI617_A;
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
					return NI617_B;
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
					return NI617_C;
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

		public RTD_Ni617_Converter() : base() { }
		public RTD_Ni617_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		public override double EtoT(double r)
		{
			// The bounds −101 and 261 are fixed and do not follow TMin or TMax.
			return EtoT(r, -101, 261);
		}
				
		public override double TtoE(double t)
		{
			double resistor = 0;
			// The extra term is zero at t = 100, so the two branches meet there: R0Value = 100
			// gives 100·(1 + 0.54963 + 0.067556) ≈ 161.72 either way.
			if (t < 100)
			{
				resistor = R0Value * (1 + A * t + B * Math.Pow(t, 2));    // ATTENTION: t<100
			}
			else
			{
				resistor = R0Value * (1 + A * t + B * Math.Pow(t, 2) + C * (t - 100) * Math.Pow(t, 2));
			}
			return resistor;
		}

		public override TSensorConversionArgs GetSensorDefaultArgs()
		{
			var res = new RTDConversionArgs();
			res.TMin = TMin;
			res.TMax = TMax;
			res.TUnit = TUnit;
			// Exposes the stored R0 and the built-in constants, not the current user values.
			res.R0 = R0;
			// чтоб всегда можно было обратиться
			res.a = NI617_A;
			res.b = NI617_B;
			res.c = NI617_C;
			return res;
		}
	}
}
