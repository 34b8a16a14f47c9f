/*
 * Converts temperature to resistance for a copper sensor with a cubic in t and (t − 100), defined
 * only from −50 to 150. The inverse goes through the inherited EtoT overload with the same bounds.
 * IsCustomArgs is always true, so R0Value, A, B and C take UserArgs values whenever it is set.
 * GetSensorDefaultArgs hands out the built-in constants and the stored R0 as default user
 * arguments.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Cu428_Converter_94 : RTDConverterBase
	{
		#region private
		private const double CU428_A = 0.00428;
		private const double CU428_B = -9.31E-8;
		private const double CU428_C = 1.23E-9;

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
					return CU428_A;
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
					return CU428_B;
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
					return CU428_C;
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

		public RTD_Cu428_Converter_94() : base() { }
		public RTD_Cu428_Converter_94(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		public override double EtoT(double gEle)
		{
			return EtoT(gEle, -50, 150);
		}

		/// <summary>
		/// Method TtoE Value of resistance of temperature sensor datum
		/// from Celsius degree
		/// </summary>
		/// <param name="gTMP">Temperature in Celsius degree</param>
		/// <returns>Datum of resistance of temperature sensor</returns>
		public override double TtoE(double gTMP)
		{
			// All four values are read before the range test, so the UserArgs lookups run even for
			// out-of-range input.
			double[] varArr = {R0Value, A, B, C};

            double v_dblRes_Ret = 0.0;
            double[] v_ArrParam = new double[0];

            // Only an in-range temperature fills the parameter array; outside −50..150, including
            // NaN, it stays empty.
            if (gTMP >= -50 && gTMP <= 150)
            {
                v_ArrParam = varArr;
            }

            if (gTMP >= -50 && gTMP <= 150)
            {
                // Example: t = 100 zeroes both (t − 100) terms, so R0Value = 100 gives 142.8; t =
                // 0 gives R0Value.
                v_dblRes_Ret = v_ArrParam[0] * (1 + v_ArrParam[1] * gTMP + v_ArrParam[2] *
                    gTMP * (gTMP - 100) + v_ArrParam[3] * Math.Pow(gTMP, 2) * (gTMP - 100));
            }

            // An empty array has an upper bound of −1, which marks out-of-range input and returns
            // ERROR_VALUE instead of 0.
            if (v_ArrParam.GetUpperBound(0) < 0)
            {
                v_dblRes_Ret = ERROR_VALUE;                
            }

            return v_dblRes_Ret;
		}

		public override TSensorConversionArgs GetSensorDefaultArgs()
		{
			var res = new RTDConversionArgs();
			res.TMin = TMin;
			res.TMax = TMax;
			res.TUnit = TUnit;
			// Uses the stored R0 and the constants rather than the current user arguments.
			res.R0 = R0;
			// чтоб всегда можно было обратиться
			res.a = CU428_A;
			res.b = CU428_B;
			res.c = CU428_C;
			return res;
		}
	}
}
