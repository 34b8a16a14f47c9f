/*
 * Provides the shared platinum resistance-temperature math for the Pt converters. Pt_TtoR turns a
 * temperature into resistance with a quadratic at or above zero, adding a C term below zero.
 * Pt_RtoT inverts it, in closed form at or above R0 and by bisection below. Both are static and
 * take R0, A, B and C from the caller, so subclasses pass either their own or user-supplied
 * coefficients. The two private helpers fit A and B, or C with A and B fixed, from
 * temperature–resistance pairs through OverdeterminedEquation.Solve.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Formulae;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	public abstract class PtRTDConverterBase : RTDConverterBase
	{
		public PtRTDConverterBase() { }
		public PtRTDConverterBase(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit
			, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		public static double Pt_TtoR(double t, double R0, double A, double B, double C)
		{
			double resistor = 0.0;			
			if (t >= 0) 
			{
				// At or above zero, t is capped at the vertex −A/(2B) of the quadratic; for the
				// Pt3850 defaults this is 0.0039083 / 1.155E-6 ≈ 3383.8.
				double tEnd = (-A/(2*B));
				t = (t < tEnd) ? t : tEnd;
				resistor = R0*(1 + A*t + B*Math.Pow(t, 2));
			} 
			else 
			{
				// Below zero the C·(t − 100)·t³ term is added; it vanishes at t = 0, so both
				// branches give R0 there.
				resistor = R0*(1 + A*t + B*Math.Pow(t, 2) + C*(t - 100)*Math.Pow(t, 3));
			}
			return resistor;					
		}
				
		public static double Pt_RtoT(double r, double R0, double A, double B, double C)
		{	
			// коэфф.(A*R0, B*R0) известны => ((-A*R0 + sqrt(A^2*R0^2-4*B*R0((1-R/R0))))/(2*B*R0)
			// c учетом C
			if(r >= R0)
			{
				// Inverts R = R0·(1 + A·t + B·t²); r = R0 gives a discriminant of A² and a
				// temperature of 0. A negative discriminant yields 0.
				double discriminant = A*A - 4.0*B*(1 - r/R0);					
				double temperature = 0.0;					
				if(discriminant >= 0) 
				{
					temperature = (Math.Sqrt(discriminant) - A)/(2*B); 						
				} 
				else 
				{
					temperature = 0.0;						
				}
				return temperature;
			}
			else 
			{
				// Below R0 the quartic is solved by bisection, with t1 as the upper bound (5) and
				// t2 as the lower bound (−205), so the first midpoint is −100. Resistance rises
				// with temperature, so r > R1 raises the lower bound. The loop stops when the
				// resistance error is under 0.0005 or after about a hundred halvings, and it
				// returns the last midpoint.
				int i = 0;
				double t1 = 5.0;
				double t2 = -205.0;
				double R1, T_Mid;

				T_Mid = (t1 + t2)/2.0;
				R1 = R0*(1 + A*T_Mid + B*T_Mid*T_Mid + C*(T_Mid - 100)*T_Mid*T_Mid*T_Mid);

				while(Math.Abs(R1 - r) >= 0.0005)
				{
					if(r > R1) { t2 = T_Mid; } else { t1 = T_Mid; }
					T_Mid = (t1 + t2)/2.0;
					R1 = R0*(1 + A*T_Mid + B*T_Mid*T_Mid + C*(T_Mid - 100)*T_Mid*T_Mid*T_Mid);
					if(i++ > 100) { break; }
				}
       
				return T_Mid;
			}
		}
  
		/// <summary>
		/// Fits C alone with A and B held fixed: each (temperature, resistance) point gives one row
		/// (x − 100)·x³ · C = y/r0 − 1 − A·x − B·x². A NaN in any point rejects the whole set.
		/// </summary>
		private static bool GetNegPointCoefficient(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<double, double>> points, double r0, double A, double B, out double C)
		{
			C = 0.0;
			var goodPoints = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<double,double>>();
			// отбираем подходящие коордианаты:
			foreach (var p in points)
			{
				// вдруг NaN затесалось...
				if (double.IsNaN(p.Key) || double.IsNaN(p.Value)) return false;
				goodPoints.Add(p);
			}
			if (goodPoints.Count < 1) return false;
			var k = new double[goodPoints.Count, 1];
			var start = new double[goodPoints.Count];
			for (int i = 0; i < goodPoints.Count; i++)
			{
				var x = goodPoints[i].Key;
				var y = goodPoints[i].Value;
				k[i, 0] = (x - 100) * Math.Pow(x, 3);
				start[i] = y / r0 - 1 - A * x - B * Math.Pow(x,2);
			}
			var res = new double[1];
			if (OverdeterminedEquation.Solve( k, start, out res))
			{
				C = res[0];
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Fits A and B from rows x·A + x²·B = y/r0 − 1. Unlike the C fit, points are taken only up
		/// to the first NaN, and at least two must remain.
		/// </summary>
		private static bool GetPosPointsCoefficients(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<double, double>> points,double r0, out double A, out double B )
		{
			A = 0.0;
			B = 0.0;
			var goodPoints = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<double, double>>();
			// отбираем подходящие коордианаты:
			foreach (var p in points)
			{
				// вдруг NaN затесалось...
				if (double.IsNaN(p.Key) || double.IsNaN(p.Value))
				{
					break;
				}
				goodPoints.Add(p);
			}
			// а есть ли подходящие точки?
			if (goodPoints.Count < 2)
			{
				return false;
			}
			// заполняем матрицу и векторы...
			var k = new double[goodPoints.Count, 2];
			var start = new double[goodPoints.Count];
			for (int i = 0; i < goodPoints.Count; i++)
			{
				k[i, 0] = (goodPoints[i].Key);
				k[i, 1] = (Math.Pow(goodPoints[i].Key, 2));
				start[i] = goodPoints[i].Value / r0 - 1;
			}
			var res = new double[2];
			if (OverdeterminedEquation.Solve(k, start, out res))
			{
				A = res[0];
				B = res[1];
				return true;
			}
			else return false;
		}
	}
}
