/*
 * Fits sensor coefficients from calibration points, each pairing a set temperature in degrees
 * Celsius with a measured value. The first two GetCoefficients overloads only sort points into
 * near-zero, above-zero and below-zero groups, either by temperature band or by caller-given
 * indices, and pass them to the third overload. That overload estimates R0 from the near-zero
 * group, fits the linear and quadratic terms over the above-zero group with
 * GetPositivePointsCoefficients, then fits the (t - 100) * t^3 term from the below-zero group with
 * GetNegativePointCoefficient. CalculationOfCoefficients instead solves closed-form equations from
 * the average of each of four groups. Both paths report a labelled parameter list plus a
 * CVDEquation built from R0 and three coefficients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Formulae;
using Selbera.Domain.Formulae.Temperature.RTDS;
namespace Selbera.Domain.Formulae.Calculator
{
    /// <summary>
    /// One calibration point: a set temperature in degrees Celsius and the value measured at it,
    /// both plain settable fields with no checks.
    /// </summary>
    public class PointValue
    {
        private double _setTemperatureCelsius;
        private double _electricValue;
        public double SetTemperatureCelsius
        {
            get { return _setTemperatureCelsius; }
            set { _setTemperatureCelsius = value; }
        }
        public double ElectricValue
        {
            get { return _electricValue; }
            set { _electricValue = value; }
        }
        public PointValue()
        { }
        public PointValue(double temperature, double elecValue)
        {
            SetTemperatureCelsius = temperature;
            ElectricValue = elecValue;
        }
    }
    public static class CVDCoefficientCalculator
    {
        /// <summary>
        /// Sorts points by set temperature: below -5 goes to the below-zero group, above 5 to the
        /// above-zero group, and -5 to 5 inclusive to the near-zero group. A NaN temperature fails
        /// every comparison, so such a point lands in no group and is dropped.
        /// </summary>
        public static bool GetCoefficients(PointValue[] allPoints, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            List<PointValue> r0Points = new List<PointValue>();
            List<PointValue> posPoints = new List<PointValue>();
            List<PointValue> negPoints = new List<PointValue>();
            for (int i = 0; i < allPoints.Length; i++)
            {
                if (allPoints[i].SetTemperatureCelsius < -5)
                {
                    negPoints.Add(allPoints[i]);
                }
                else if (allPoints[i].SetTemperatureCelsius > 5)
                {
                    posPoints.Add(allPoints[i]);
                }
                else if (allPoints[i].SetTemperatureCelsius >= -5 && allPoints[i].SetTemperatureCelsius <= 5)
                {
                    r0Points.Add(allPoints[i]);
                }
            }
            return GetCoefficients(r0Points.ToArray(), posPoints.ToArray(), negPoints.ToArray(), out paramDes, out cvdSensor);
        }
        /// <summary>
        /// Builds the three groups from indices into allPoints. Indices outside 0..Length-1 are
        /// skipped, a repeated index adds the same point again, and a null index array throws.
        /// </summary>
        public static bool GetCoefficients(PointValue[] allPoints, int[] r0PointIndex, int[] posPointIndex, int[] negPointIndex, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            List<PointValue> r0Points = new List<PointValue>();
            for (int i = 0; i < r0PointIndex.Length; i++)
            {
                if (r0PointIndex[i] >= 0 && r0PointIndex[i] < allPoints.Length)
                {
                    r0Points.Add(allPoints[r0PointIndex[i]]);
                }
            }
            List<PointValue> posPoints = new List<PointValue>(); 
            for (int j = 0; j < posPointIndex.Length; j++)
            {
                if (posPointIndex[j] >= 0 && posPointIndex[j] < allPoints.Length)
                {
                    posPoints.Add(allPoints[posPointIndex[j]]);
                }
            }
            List<PointValue> negPoints = new List<PointValue>();
            if (negPointIndex.Length != 0)
            {
                for (int k = 0; k < negPointIndex.Length; k++)
                {
                    if (negPointIndex[k] >= 0 && negPointIndex[k] < allPoints.Length)
                    {
                        negPoints.Add(allPoints[negPointIndex[k]]);
                    }
                }
            }
            return GetCoefficients(r0Points.ToArray(), posPoints.ToArray(), negPoints.ToArray(), out paramDes, out cvdSensor);
        }
        /// <summary>
        /// Returns false with an empty list and a null equation when no near-zero point is given.
        /// Otherwise the result is whether the above-zero fit worked, and the list gets seven
        /// entries either way.
        /// </summary>
        public static bool GetCoefficients(PointValue[] r0Points, PointValue[] posPoints, PointValue[] negPoints, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            paramDes = new List<ParamDescription>();
            cvdSensor = null;
            if (r0Points.Length != 0)
            {                
                bool isNeedNeghitive;
                isNeedNeghitive = negPoints.Length != 0 ? true: false;
                double R0Constant = 0.39083;
                double temp=0;
                int sum = 0;
                foreach (PointValue pointValue in r0Points)
                {
                    // Each near-zero point is moved back to 0 °C by subtracting t * 0.39083 *
                    // round(value) / 100. For example, t = 1 and value 100.39 give 100.39 -
                    // 0.39083 = 99.99917. R0 is the mean of these corrected values.
                    temp += pointValue.ElectricValue - (pointValue.SetTemperatureCelsius - 0) * R0Constant * Math.Round(pointValue.ElectricValue) / 100;
                    sum++;
                }
                double R0 = temp / sum;
                bool isPositiveFitted = false;
                
                double temp1=0;
                double temp2=0;
                double temp3=0;
                double A=0;
                double B=0;
                double C=0;
                double alpha=0;
                double delta=0;
                double beta=0;

                if (GetPositivePointsCoefficients(posPoints, R0, out temp1, out temp2))
                {
                    isPositiveFitted = true;
                    if (isNeedNeghitive)
                    {
                        // A failed below-zero fit is ignored: temp3 stays 0 and the equation is
                        // still built with it.
                        if (GetNegativePointCoefficient(negPoints, R0, temp1, temp2, out temp3))
                        { }
                    }
                    // Built only when the above-zero fit succeeded; otherwise cvdSensor stays
                    // null.
                    cvdSensor = new CVDEquation(string.Empty, string.Empty, string.Empty, R0, temp1, temp2, temp3);
                }
                A = temp1;
                B = temp2;
                C = temp3;
                // Derives α, δ and β from A, B and C. If the above-zero fit failed, A, B and C are
                // all 0, so alpha is 0 and delta and beta come out NaN from 0/0.
                alpha = A + B * 100;
                delta = -10000 * B / alpha;
                beta = -100000000 * C / alpha;
                paramDes.Add(new ParamDescription("R0", R0));
                paramDes.Add(new ParamDescription("A", temp1));
                paramDes.Add(new ParamDescription("B", temp2));
                paramDes.Add(new ParamDescription("C", temp3));
                paramDes.Add(new ParamDescription("α", alpha));
                paramDes.Add(new ParamDescription("δ", delta));
                paramDes.Add(new ParamDescription("β", beta)); 
                return isPositiveFitted;
            }
            return false;
        }
        /// <summary>
        /// Needs non-empty near-zero and hundred-degree groups, else it returns false with an empty
        /// list and a null equation. Each group is averaged first, so only one point per group
        /// enters the formulas.
        /// </summary>
        public static bool CalculationOfCoefficients(PointValue[] r0Points, PointValue[] r100Points, PointValue[] posPoints, PointValue[] negPoints, out List<ParamDescription> paramDes, out CVDEquation cvdSensor)
        {
            paramDes = new List<ParamDescription>();
            cvdSensor = null;
            PointValue r0Point = GetPointValueAvg(r0Points);
            PointValue r100Point = GetPointValueAvg(r100Points);
            PointValue posPoint = GetPointValueAvg(posPoints);
            PointValue negPoint = GetPointValueAvg(negPoints);
     
            if (r0Point != null && r100Point != null)
            {
                double alpha = 0;
                double delta = 0;
                double beta = 0;
                double A = 0;
                double B = 0;
                double C = 0;
                // R0 is the averaged near-zero value taken as is, with no correction for its
                // temperature.
                double R0 = r0Point.ElectricValue;
                // Despite its name, B here is the mean slope per degree relative to R0, the value
                // later labelled α. For example, R0 100 and 138.5 at 100 °C give 38.5 / (100 *
                // 100) = 0.00385. A zero hundred-degree temperature divides by zero.
                B = (r100Point.ElectricValue - R0) / (r100Point.SetTemperatureCelsius * R0);
                if (posPoint != null)
                {
                    double t11 = posPoint.SetTemperatureCelsius / 100;
                    // Solves the above-zero point for the term later labelled δ. For example, R0
                    // 100, B 0.00385 and 175.845 at 200 °C give t11 = 2 and C = (200 - 197) / (1 *
                    // 2) = 1.5. With no such point, C stays 0.
                    C = (posPoint.SetTemperatureCelsius - ((posPoint.ElectricValue - R0) / (R0 * B))) / ((t11 - 1) * t11);
                }
                // Here alpha and delta hold the A and B polynomial coefficients. With the example,
                // alpha = 0.00385 + 0.00385 * 1.5 / 100 = 0.00390775 and delta = -5.775e-7.
                alpha = B + B * C / 100;
                delta = -B * C / 10000;
                if (negPoint != null)
                {
                    double t12 = negPoint.SetTemperatureCelsius / 100;
                    // Solves the below-zero point for the term later labelled β, after removing
                    // the C part. beta then becomes the third polynomial coefficient. With no
                    // below-zero point, A and beta stay 0.
                    A = (negPoint.SetTemperatureCelsius - ((negPoint.ElectricValue - R0) / (R0 * B)) - C * (t12 - 1) * t12) / ((t12 - 1) * Math.Pow(t12, 3));
                    beta = -B * A / 100000000;
                }
                List<PointValue> allPoints = new List<PointValue>();
                // The above- and below-zero groups may be null, as the averaging above allows.
                allPoints.AddRange(r0Points);
                allPoints.AddRange(r100Points);
                allPoints.AddRange(posPoints ?? new PointValue[0]);
                allPoints.AddRange(negPoints ?? new PointValue[0]);
                // Uses the same argument order as GetCoefficients: R0, then the A, B and C
                // coefficients. The labels below swap the local names, so alpha, delta and beta
                // are A, B and C, while B, C and A are α, δ and β.
                cvdSensor = new CVDEquation(string.Empty, string.Empty, string.Empty, R0, alpha, delta, beta);
                paramDes.Add(new ParamDescription("R0", R0));
                paramDes.Add(new ParamDescription("A", alpha));
                paramDes.Add(new ParamDescription("B", delta));
                paramDes.Add(new ParamDescription("C", beta));
                paramDes.Add(new ParamDescription("α", B));
                paramDes.Add(new ParamDescription("δ", C));
                paramDes.Add(new ParamDescription("β", A));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fits value / r0 - 1 = A*t + B*t^2 over the points. It stops at the first point with a
        /// NaN field, so later points are ignored. Fewer than two usable points returns false with
        /// A and B left at 0.
        /// </summary>
        public static bool GetPositivePointsCoefficients(PointValue[] points, double r0, out double A, out double B)
        {
            A = 0;
            B = 0;
            List<PointValue> pValues = new List<PointValue>();
            foreach (PointValue pVal in points)
            {
                if (double.IsNaN(pVal.SetTemperatureCelsius) || double.IsNaN(pVal.ElectricValue))
                {
                    break;
                }
                pValues.Add(pVal);
            }
            if (pValues.Count < 2)
            {
                return false;
            }
            double[,] b = new double[pValues.Count, 2];
            double[] r = new double[pValues.Count];
            for (int i = 0; i < pValues.Count; i++)
            {
                b[i, 0] = pValues[i].SetTemperatureCelsius;
                b[i, 1] = Math.Pow(pValues[i].SetTemperatureCelsius, 2);
                r[i] = pValues[i].ElectricValue / r0 - 1;
            }
            double[] x = new double[2];
            // With exactly two points the system is square. For example, r0 100 with (100, 138.5)
            // and (200, 175.86) gives r = 0.385 and 0.7586, so B = -5.7e-7 and A = 0.003907.
            if (Matrix.ResolveOverdeterminedEquations(b, r, out x))
            {
                A = x[0];
                B = x[1];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fits what is left after the A and B terms against (t - 100) * t^3 to get C alone. It
        /// needs at least one point before any NaN, else it returns false with C left at 0.
        /// </summary>
        public static bool GetNegativePointCoefficient(PointValue[] points, double r0, double A, double B, out double C)
        {
            C = 0;
            List<PointValue> pValues = new List<PointValue>();
            foreach (PointValue pVal in points)
            {
                if (double.IsNaN(pVal.SetTemperatureCelsius) || double.IsNaN(pVal.ElectricValue))
                {
                    break;
                }
                pValues.Add(pVal);
            }
            if (pValues.Count < 1)
            {
                return false;
            }
            double[,] b = new double[pValues.Count, 1];
            double[] r = new double[pValues.Count];
            for (int i = 0; i < pValues.Count; i++)
            {
                double temp = pValues[i].SetTemperatureCelsius;
                double eValue = pValues[i].ElectricValue;
                b[i, 0] = (temp - 100) * Math.Pow(temp, 3);
                r[i] = eValue / r0 - 1 - A * temp - B * Math.Pow(temp, 2);
            }
            double[] x = new double[1];
            if (Matrix.ResolveOverdeterminedEquations(b, r, out x))
            {
                C = x[0];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Averages temperatures and values over the non-null entries, and null or empty input
        /// returns null. If every entry is null, c is 0 and a point with NaN fields is returned
        /// instead of null, which the callers' null checks let through.
        /// </summary>
        private static PointValue GetPointValueAvg(PointValue[] points)
        {
            if (points != null && points.Length != 0)
            {
                double temp1 = 0;
                double temp2 = 0;
                int c = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    if (points[i] != null)
                    {
                        temp1 += points[i].SetTemperatureCelsius;
                        temp2 += points[i].ElectricValue;
                        c++;
                    }
                }
                return new PointValue(temp1 / c, temp2 / c);
            }
            return null;
        }
    }
}
