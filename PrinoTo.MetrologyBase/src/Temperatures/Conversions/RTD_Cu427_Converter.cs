/*
 * Converts temperature and resistance for a copper sensor in three pieces: a quadratic in (t +
 * 200) below −50, a straight line from −50 to 150, and a quadratic in (t − 150) above 150. The
 * outer pieces are scaled by a1 and a2 so they meet the line at its ends. This lets EtoT pick the
 * piece from the ratio r/R0 and solve each quadratic in closed form.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Cu427_Converter : RTDConverterBase
	{
		public RTD_Cu427_Converter() : base() { }
		public RTD_Cu427_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		#region P.r.
		/// <summary>
		/// Row 0 holds the linear and square coefficients below −50, row 1 the slope of the middle
		/// line (its second entry is not read), and row 2 the coefficients above 150.
		/// </summary>
		private static readonly double[,] RTD_CA = { { 0.0392313, -0.00000745044 }, { 0.0042743, 0.0 }, { 0.00262628, 0.0000000243732 } };
		#endregion

		public override double EtoT(double r)
		{
			double dblTemp = 0.0;
			double a1 = 0.117058;
			double c1A = RTD_CA[0, 0], c1B = RTD_CA[0, 1];
			double c2 = RTD_CA[1, 0];
			double a2 = 1.641145;
			double c3A = RTD_CA[2, 0], c3B = RTD_CA[2, 1];
			double m = 1.0 - 50.0 * c2;
			double p = a2;

			// The segment thresholds m and p are r/R0 at -50 and 150.
			if (r / R0 < m)
			{
				double A = c1B;
				double B = 400.0 * c1B + c1A;
				double C = 1.0 + 200.0 * c1A + 40000.0 * c1B - r / (a1 * R0);
				// Expanding c1B·(t + 200)² + c1A·(t + 200) + 1 = r/(a1·R0) gives this quadratic in
				// t; the + root is taken.
				dblTemp = (Math.Sqrt(B * B - 4.0 * A * C) - B) / (2.0 * A);
			}
			else if (r / R0 >= m && r / R0 <= p)
			{
				// Example: r/R0 = 1.42743 gives 0.42743 / 0.0042743 = 100.
				dblTemp = (r / R0 - 1.0) / c2;
			}
			else
			{
				double A = c3B;
				double B = c3A - 300.0 * c3B;
				double C = 1.0 - 150.0 * c3A + 22500.0 * c3B - r / (a2 * R0);
				// Same expansion around 150: c3B·(t − 150)² + c3A·(t − 150) + 1 = r/(a2·R0).
				dblTemp = (Math.Sqrt(B * B - 4.0 * A * C) - B) / (2.0 * A);
			}

			return dblTemp;
		}
		/// <summary>
		/// Method TtoE Value of resistance of temperature sensor datum
		/// from Celsius degree
		/// </summary>
		/// <param name="t">Temperature in Celsius degree</param>
		/// <returns>Datum of resistance of temperature sensor</returns>
		public override double TtoE(double t)
		{
			double dblTemp = 0.0;
			double a1 = 0.117058;
			double c1A = RTD_CA[0, 0], c1B = RTD_CA[0, 1];
			double c2 = RTD_CA[1, 0];
			double a2 = 1.641145;
			double c3A = RTD_CA[2, 0], c3B = RTD_CA[2, 1];

			if (t < -50)
			{
				// At t = −50 this gives a1·R0·6.71706 ≈ 0.78629·R0, the same as the line, so the
				// pieces join.
				dblTemp = a1 * R0 * (1 + c1A * (t + 200) + c1B * Math.Pow(t + 200, 2));
			}
			else if (t >= -50 && t <= 150)
			{
				dblTemp = R0 * (1.0 + c2 * t);
			}
			else
			{
				dblTemp = a2 * R0 * (1 + c3A * (t - 150) + c3B * Math.Pow(t - 150, 2));
			}

			return dblTemp;
		}
	}
}
