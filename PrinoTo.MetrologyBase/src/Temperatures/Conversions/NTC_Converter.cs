/*
 * Converts between temperature and resistance for an NTC thermistor using the Beta equation around
 * a reference point (Rtn, Tn). An optional temperature-dependent B can be supplied.
 * GetCoefficients fits either Beta or a polynomial in ln R to calibration pairs of (temperature in
 * °C, resistance). It builds a least-squares system and passes it to OverdeterminedEquation.Solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using PrinoTo.MetrologyBase.Temperatures.Conversions.NTC;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class NTC_Converter : TSensorConverterBase
    {
        public static readonly double AbsoluteZero = -273.15;  // 绝对零度的摄氏温度

        public double Rtn { get; set; }
        /// <summary>
        /// Tn is in °C; the formulas add 273.15 to it. PTC_Converter's Tn, by contrast, is in
        /// kelvin.
        /// </summary>
        public double Tn { get; set; }
        public double Bp { get; set; }
        /// <summary>
        /// When set, this replaces Bp in TtoR and EtoT. It receives the temperature in °C, whereas
        /// PTC_Converter passes kelvin.
        /// </summary>
        public Func<double, double> TtoB = null;  // 支持Bp(t)函数
        public NTC_Converter() { }
        public NTC_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit,
            double Rtn, double Tn, double Bp, Func<double,double> TtoB)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)

        {
            this.Rtn = Rtn;
            this.Tn = Tn;
            this.Bp = Bp;
            this.TtoB = TtoB;
        }

        public override double TtoE(double t)
        {
            // The result is the resistance itself, in the same unit as Rtn. NaN or an infinity,
            // for example from 0 °C minus 273.15 giving 1/0, becomes NaN.
            double R = TtoR(t, Rtn, Tn, Bp,this.TtoB);
            if (double.IsNaN(R) || double.IsNegativeInfinity(R) || double.IsPositiveInfinity(R))
            {
                return double.NaN;
            }
            else
                return R;
        }

        public override double EtoT(double ohm)
        {
            // The first estimate uses the constant Bp. The loop below only refines it. The loop
            // stops on convergence within PrecisionLimit or after 100 passes, whichever comes
            // first.
            double R = RtoT(ohm, Rtn, Tn, Bp);
            // With TtoB set, B is taken at the last estimate until the temperature settles.
            for (int i = 0; TtoB != null && i < 100; i++)
            {
                double last = R;
                R = RtoT(ohm, Rtn, Tn, TtoB(R));
                if (Math.Abs(R - last) <= PrecisionLimit)
                    break;
            }
            if (double.IsNaN(R) || double.IsNegativeInfinity(R) || double.IsPositiveInfinity(R))
            {
                return double.NaN;
            }
            else
                return R;
        }

        /// <summary>
        /// Inverts the Beta equation to give °C. For example, ohm equal to Rn makes Log(1) zero, so
        /// t is 1/(1/(Tn+273.15)), which returns Tn. A larger ohm gives a colder result when B is
        /// positive.
        /// </summary>
        public static double RtoT(double ohm, double Rn, double Tn, double B)
        {
            // 参考JJG 618-2012规程：Rt = Rn * exp[B(1/(t+273.15) - 1/(Tn+273.15))]
            double t = 1 / (Math.Log(ohm / Rn) / B + 1 / (Tn - AbsoluteZero));
            return t + AbsoluteZero;
        }

        /// <summary>
        /// B is replaced by TtoB(celsius) when TtoB is given. At celsius equal to Tn the exponent
        /// is zero and the result is Rn.
        /// </summary>
        public static double TtoR(double celsius, double Rn, double Tn, double B, Func<double,double> TtoB)
        {
            // 计算NTC温度系数：Rt = Rn * exp[B(1/(t+273.15) - 1/(Tn+273.15))]
            var t = celsius - AbsoluteZero;
            var b = B;
            if (TtoB != null)
                b = TtoB(celsius);
            return Rn * Math.Exp(b * ((1 / t) - (1 / (Tn - AbsoluteZero))));
        }

        /// <summary>
        /// 由定标点(温度, 电阻)以最小二乘法拟合NTC系数
        /// </summary>
        public static bool GetCoefficients(CoefficientCalculator calculator, List<KeyValuePair<double, double>> points, out NTCCoefficientParams coefficient)
        {
            // The flags from the calculator are copied into the result. The polynomial branch
            // fills Parameters with (power, coefficient) pairs; the Beta branch fills Rn, Tn and
            // Beta.
            coefficient = new NTCCoefficientParams(calculator.IsPolynomial, calculator.IsSteinhartHart);
            if (calculator.IsPolynomial)
            {
                // 1/T = Σ ai·(lnR)^i ; Steinhart-Hart 形式无二次项
                int count = calculator.IsSteinhartHart ? calculator.PolynomialOrder : calculator.PolynomialOrder + 1;
                if (points.Count < count)
                    return false;
                double[,] A = new double[points.Count, count];
                double[] B = new double[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    double lnR = Math.Log(points[i].Value);
                    for (int j = 0; j < count; j++)
                    {
                        // Column j maps to power j, except that in Steinhart-Hart every column
                        // from index 2 onward is shifted up by one to skip (lnR)².
                        int power = (calculator.IsSteinhartHart && j >= 2) ? j + 1 : j;
                        A[i, j] = Math.Pow(lnR, power);
                    }
                    // Each row's target is 1/T in kelvin. The point's Key is taken as °C and its
                    // Value as resistance.
                    B[i] = 1 / (points[i].Key - AbsoluteZero);
                }

                double[] result;
                if (OverdeterminedEquation.Solve(A, B, out result))
                {
                    for (int j = 0; j < result.Length; j++)
                    {
                        if (calculator.IsSteinhartHart && j >= 2)
                        {
                            // A zero coefficient for power 2 is inserted before the first shifted
                            // column, so Parameters lists powers 0, 1, 2, 3 with no gaps.
                            if (j == 2)
                                coefficient.Parameters.Add(new KeyValuePair<int, double>(2, 0));
                            coefficient.Parameters.Add(new KeyValuePair<int, double>(j + 1, result[j]));
                        }
                        else
                            coefficient.Parameters.Add(new KeyValuePair<int, double>(j, result[j]));
                    }
                }
            }
            else
            {
                // ln(Rt) - ln(Rn) = B·(1/T - 1/Tn)
                if (points.Count == 0)
                    return false;
                double[,] A = new double[points.Count, 1];
                double[] B = new double[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    // This is a one-column fit through the origin, so Beta equals Σ(a·b)/Σ(a²).
                    // For example, a values 1 and 2 with b values 2 and 4 give 10/5, so Beta is 2.
                    A[i, 0] = 1 / (points[i].Key - AbsoluteZero) - 1 / (calculator.Tn - AbsoluteZero);
                    B[i] = Math.Log(points[i].Value) - Math.Log(calculator.Rn);
                }

                coefficient.Rn = calculator.Rn;
                coefficient.Tn = calculator.Tn;

                double[] result;
                if (OverdeterminedEquation.Solve(A, B, out result))
                {
                    coefficient.Beta = result[0];
                    return true;
                }
                return false;
            }
            // The polynomial branch returns true once there are at least as many points as columns;
            // fewer would make the normal matrix singular and are refused above.
            return true;
        }
    }
}
