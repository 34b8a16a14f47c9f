/*
 * Converts temperature to resistance for a nickel sensor with a piecewise cubic. Each table row
 * covers one temperature interval and gives its own constant, linear, square and cube
 * coefficients. TtoE picks a row and evaluates it with R0, and the inverse uses the inherited EtoT
 * overload bounded by −81 and 261.
 */
using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public class RTD_Ni672_Converter : RTDConverterBase
	{
		public RTD_Ni672_Converter() : base() { }
		public RTD_Ni672_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
			double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }
				
		/// <summary>
		/// Columns are a, b, c and d of R0·(a + b·t + c·t² + d·t³), then the interval's lower and
		/// upper temperature. Adjacent rows share their end points.
		/// </summary>
		private static readonly double[,] NI672_COEFFS = {
			{0.99803843670, 5.7790054380E-03, 4.5192183560E-06, 1.8830076480E-08, -80, -60},
			{0.99955450580, 5.8548088920E-03, 5.7826092620E-06, 2.5848914850E-08, -60, -30},
			{1, 5.8993583120E-03, 7.2675899320E-06, 4.2348700070E-08, -30, 0},
			{1, 5.8993583120E-03, 7.2675899320E-06, 1.1546408320E-08, 0, 30},
			{1.00011884700, 5.8874736430E-03, 7.6637455720E-06, 7.1446789850E-09, 30, 60},
			{1.00232912400, 5.7769597680E-03, 9.5056434900E-06, -3.0880872260E-09,60, 90},
			{0.99403151720, 6.0534666670E-03, 6.4324557280E-06, 8.2940896720E-09, 90, 120},
			{1.00702290400, 5.7287619990E-03, 9.1389946240E-06, 7.7592607000E-10, 120, 150},
			{0.89185920900, 8.0320358980E-03, -6.2161646990E-06, 3.4898502340E-08, 150, 180},
			{0.90602473820, 7.7959437440E-03, -4.9045416250E-06, 3.2469570720E-08, 180, 210},
			{1.10347324100, 4.9752508490E-03, 8.5273293030E-06, 1.1149410680E-08, 210, 240},
			{1.43735599500, 8.0171641890E-04, 2.5917056100E-05, -1.3003257640E-08, 240, 260}

		};		

		public override double EtoT(double r)
		{
			return EtoT(r, -81, 261);
		}

		public override double TtoE(double t)
		{
			int i = 0;
            double res;
			double a = 0, b = 0, c = 0, d = 0;

			// Below −80 and above 260 the end rows are extended beyond their intervals.
			if (t < NI672_COEFFS[0, 4])
			{
				a = NI672_COEFFS[0, 0];
				b = NI672_COEFFS[0, 1];
				c = NI672_COEFFS[0, 2];
				d = NI672_COEFFS[0, 3];
			}
			else if (t > NI672_COEFFS[11, 5])
			{
				a = NI672_COEFFS[11, 0];
				b = NI672_COEFFS[11, 1];
				c = NI672_COEFFS[11, 2];
				d = NI672_COEFFS[11, 3];
			}
			else
			{
				i = 0;
				// Rows are scanned in order and the first match wins, so a shared boundary such as
				// 0 uses the lower row (−30..0), where a = 1 gives exactly R0.
				while (i < 12)
				{
					if (t >= NI672_COEFFS[i, 4] && t <= NI672_COEFFS[i, 5])
					{
						a = NI672_COEFFS[i, 0];
						b = NI672_COEFFS[i, 1];
						c = NI672_COEFFS[i, 2];
						d = NI672_COEFFS[i, 3];
						break;
					}
					i++;
				}
			}

			// The constant a is multiplied by R0 too, so rows with a ≠ 1 shift the base
			// resistance, for example a = 0.89186 in the 150..180 row.
			res = R0 * (a + b * t + c * Math.Pow(t, 2) + d * Math.Pow(t, 3));

			return res;
		}
	}
}
