/*
 * Fits thermistor calibration models to measured points by least squares through
 * Matrix.ResolveOverdeterminedEquations, converting each Celsius temperature to kelvin by
 * subtracting FixedPoints.AbsoluteZero. One overload fits a single B value against a chosen
 * reference point and wraps it in an NTC. The other fits coefficients for 1/T as powers of ln R
 * and for ln R as powers of 1/T, optionally leaving out the squared term, and wraps both sets in
 * an NTC_Steinhart_Hart3. Both return false when there are too few points or when the first solve
 * fails, and on success they list the named coefficients in paramDes.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Formulae.Temperature.NTCS;

namespace Selbera.Domain.Formulae.Calculator
{
    /// <summary>
    /// This class is used to calculate the signal thermistor's B value and rated resistance(the value at 0 Celsius). 
    /// </summary>
    public static class ThermistorCoefficientCalculator
    {
        /// <summary>
        /// Fits ln(R/Rn) = B(1/T − 1/Tn), with Rn and Tn taken from allPoints[zeroPointIndex], so
        /// each other point gives one equation in the single unknown B. Example: a reference of 0
        /// °C and 10000 Ω with another point of 25 °C and 4000 Ω gives x = 1/298.15 − 1/273.15 ≈
        /// −0.00030697 and y = ln 0.4 ≈ −0.91629, so B ≈ 2985.
        /// </summary>
        public static bool GetCoefficients(PointValue[] allPoints, int zeroPointIndex, out List<ParamDescription> paramDes, out NTC ntcSensor)
        {
            paramDes = new List<ParamDescription>();
            ntcSensor = null;

            // At least one point besides the reference is needed, because the system has Length −
            // 1 rows.
            if (allPoints.Length < 2)
                return false;
            int index = zeroPointIndex;
            if (zeroPointIndex >= allPoints.Length || zeroPointIndex < 0)
            {
                return false;
            }
            double refPointResis = allPoints[index].ElectricValue;
            double refPointT = allPoints[index].SetTemperatureCelsius;

            double B;
            // There is one row for each point other than the reference; count gives the next free
            // row because the reference index is skipped.
            double[,] X = new double[allPoints.Length - 1, 1];
            double[] Y = new double[allPoints.Length - 1];
            int count = 0;
            for (int i = 0; i < allPoints.Length; i++)
            {
                if (i != index)
                {
                    X[count, 0] = 1.0 / (allPoints[i].SetTemperatureCelsius - FixedPoints.AbsoluteZero) - 1 / (refPointT - FixedPoints.AbsoluteZero);
                    Y[count] = Math.Log(allPoints[i].ElectricValue / refPointResis);
                    count++;
                }
            }
            double[] output = new double[1];
            var isSuc = Matrix.ResolveOverdeterminedEquations(X, Y, out output);
            if (!isSuc)
                return false;

            B = output[0];
            ntcSensor = new NTC(string.Empty, string.Empty, string.Empty, string.Empty, 1001, FixedPoints.AbsoluteZero, 9999, refPointResis, refPointT, B);
            paramDes.Add(new ParamDescription("Rn", refPointResis));
            paramDes.Add(new ParamDescription("Tn", refPointT));
            paramDes.Add(new ParamDescription("B", B));
            return true;
        }

        /// <summary>
        /// Gets the coefficients.
        /// </summary>
        /// <param name="allPoints">All points.</param>
        /// <param name="powerOfPolynomial">The power of polynomial.</param>
        /// <param name="isSteinhartHart">if set to <c>true</c> [is steinhart hart].</param>
        /// <param name="paramDes">The parameter description.</param>
        /// <param name="ntcSensor">The NTC sensor.</param>
        /// <returns></returns>
        public static bool GetCoefficients(PointValue[] allPoints, int powerOfPolynomial, bool isSteinhartHart, out List<ParamDescription> paramDes, out NTC_Steinhart_Hart3 ntcSensor)
        {
            paramDes = new List<ParamDescription>();
            ntcSensor = null;

            // number is the count of coefficients for powers 0 to powerOfPolynomial; in
            // Steinhart–Hart mode the squared power gets no column, so one fewer point is needed.
            // Example: power 3 with isSteinhartHart fits powers 0, 1 and 3 from at least three
            // points.
            int number = powerOfPolynomial + 1;
            int needMeasurePoints = isSteinhartHart ? powerOfPolynomial : powerOfPolynomial + 1;
            if (allPoints.Length < needMeasurePoints)
                return false;

            double[,] X1 = new double[allPoints.Length, needMeasurePoints];
            double[] Y1 = new double[allPoints.Length];
            double[,] X2 = new double[allPoints.Length, needMeasurePoints];
            double[] Y2 = new double[allPoints.Length];
            // For each point, X1 holds powers of ln R to fit Y1 = 1/T, and X2 holds powers of 1/T
            // to fit Y2 = ln R; in Steinhart–Hart mode column j ≥ 2 uses power j + 1, which steps
            // over the square.
            for (int i = 0; i < allPoints.Length; i++)
            {
                for (int j = 0; j < needMeasurePoints; j++)
                {
                    if (isSteinhartHart && j >= 2)
                    {
                        X1[i, j] = Math.Pow(Math.Log(allPoints[i].ElectricValue), j + 1);
                        X2[i, j] = 1 / Math.Pow(allPoints[i].SetTemperatureCelsius - FixedPoints.AbsoluteZero, j + 1);
                    }
                    else
                    {
                        X1[i, j] = Math.Pow(Math.Log(allPoints[i].ElectricValue), j);
                        X2[i, j] = 1 / Math.Pow(allPoints[i].SetTemperatureCelsius - FixedPoints.AbsoluteZero, j);
                    }
                }
                // Subtracting AbsoluteZero turns Celsius into kelvin, so 25 °C becomes 298.15 K.
                Y1[i] = 1 / (allPoints[i].SetTemperatureCelsius - FixedPoints.AbsoluteZero);

                Y2[i] = Math.Log(allPoints[i].ElectricValue);
            }
            double[] A;
            List<double> coefLists = new List<double>();
            var isSuc = false;
            // Only this first fit decides the return value; its coefficients are reported as A0
            // onward.
            if (Matrix.ResolveOverdeterminedEquations(X1, Y1, out A))
            {
                coefLists.AddRange(A);
                //如果基函数的阶数大于等于4（即number >= 4），基函数形式存在A2项，并且在公式计算的时候用到，需要手动求出A2的值。
                //因为从上方的求解矩阵方程式可以看出，求解出A0，A1，A3，A4...，A2项并未被做处理，
                //但是真正在计算温度时，又得乘以A2（默认为A2*lnZ*lnZ）,故当阶数多于3阶时，需要在矩阵求解后得到的系数集合中
                //插入0作为A2的值，以使矩阵方程的解能直接代入到基函数中使用。
                if (isSteinhartHart)
                {
                    coefLists.Insert(2, 0);
                }
                ntcSensor = new NTC_Steinhart_Hart3(string.Empty, string.Empty, string.Empty, string.Empty, 1001, FixedPoints.AbsoluteZero, 9999, coefLists.ToArray(), new double[coefLists.Count]);
                isSuc = true;
                // If the solver returns one value per column, coefLists holds number entries in
                // both modes after the insert, so this loop stays in range.
                for (int i = 0; i < number; i++)
                {
                    paramDes.Add(new ParamDescription(string.Format("A{0}", i), coefLists[i]));
                }

            }
            double[] B;
            // The second fit runs whatever the first one gave; if it fails, the sensor from the
            // first fit keeps an all-zero second set of the same length.
            if (Matrix.ResolveOverdeterminedEquations(X2, Y2, out B))
            {
                List<double> coefLists2 = new List<double>();
                coefLists2.AddRange(B);
                if (isSteinhartHart)
                {
                    coefLists2.Insert(2, 0);
                }
                for (int i = 0; i < number; i++)
                {
                    // The B entries follow all the A entries in paramDes.
                    paramDes.Add(new ParamDescription(string.Format("B{0}", i), coefLists2[i]));
                }
                ntcSensor = new NTC_Steinhart_Hart3(string.Empty, string.Empty, string.Empty, string.Empty, 1001, FixedPoints.AbsoluteZero, 9999, coefLists.ToArray(), coefLists2.ToArray());
            }
            return isSuc;
        }

    }
}
