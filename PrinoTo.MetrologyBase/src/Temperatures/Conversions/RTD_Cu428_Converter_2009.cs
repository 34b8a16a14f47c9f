/*
 * Converts temperature to resistance for a copper sensor, using a cubic formula below zero and a
 * line at and above it. The inverse is left to the inherited EtoT overload over −50 to 150. Since
 * IsCustomArgs always returns true here, R0Value, A, B and C come from UserArgs whenever it is
 * set, and from the constants otherwise. GetSensorDefaultArgs exposes those constants as a
 * starting set of user arguments.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Cu428_Converter_2009 : RTDConverterBase
	{
		#region private
		private const double CU428_2009_A = 0.00428;
		private const double CU428_2009_B = -6.2032E-7;
		private const double CU428_2009_C = 8.5154E-10;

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
					return CU428_2009_A;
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
					return CU428_2009_B;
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
					return CU428_2009_C;
				}
			}
		}

		/// <summary>
		/// Always true, so any assigned UserArgs replaces the built-in coefficients.
		/// </summary>
		public override bool IsCustomArgs
		{
			get
			{
				return true;
			}
		}

		public RTD_Cu428_Converter_2009() : base() { }
		public RTD_Cu428_Converter_2009(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		public override double EtoT(double gEle)
		{
			// The bounds −50 and 150 are fixed here and do not follow TMin or TMax.
			return EtoT(gEle, -50, 150);
		}

		/// <summary>
		/// Method TtoE Value of resistance of temperature sensor datum
		/// from Celsius degree
		/// </summary>
		/// <param name="t">Temperature in Celsius degree</param>
		/// <returns>Datum of resistance of temperature sensor</returns>
		public override double TtoE(double t)
		{
			double resistor;
			if (t < 0)
			{
				// Example with R0Value = 100 and the default coefficients: t = −50 gives 1 − 0.214
				// − 0.001343 − 0.000106 ≈ 0.78455, so 78.455. Both branches give R0Value at t = 0.
				resistor = R0Value * (1 + A * t + B * t * (t + 6.7) +
					C * Math.Pow(t, 3));
			}
			else
			{
				// Example: t = 100 gives 142.8 with R0Value = 100.
				resistor = R0Value * (1 + A * t);
			}
			return resistor;
		}

		public override TSensorConversionArgs GetSensorDefaultArgs()
		{
			var res = new RTDConversionArgs();
			res.TMin = TMin;
			res.TMax = TMax;
			res.TUnit = TUnit;
			// Takes the stored R0 and the built-in coefficients, not the current user values, so
			// the result is the same whether or not UserArgs is set.
			res.R0 = R0;
			// чтоб всегда можно было обратиться
			res.a = CU428_2009_A;
			res.b = CU428_2009_B;
			res.c = CU428_2009_C;
			return res;
		}
	}
}
