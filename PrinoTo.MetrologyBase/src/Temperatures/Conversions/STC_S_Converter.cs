/*
 * Converts between thermocouple voltage (mV) and temperature (℃) for a calibrated S-type sensor.
 * GetEA fits a quadratic deviation curve through the first three calibration points, each measured
 * against the standard S-type voltage. TtoE adds that quadratic deviation to the standard voltage
 * at or above 400 ℃; below 400 ℃ it adds a deviation scaled linearly from zero. EtoT inverts TtoE
 * by bisection, starting from the standard-curve temperature, and failures come out as
 * ERROR_VALUE.
 */
using System;
using Selbera.Domain.Formulae.Temperature;
using Selbera.Domain.Formulae.Temperature.TCS;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class STC_S_Converter : TCConverter
    {
        STCTechnicalIndicator _SensorParameter;

        /// <summary>
        /// 传感器技术参数
        /// </summary>
        public STCTechnicalIndicator SensorParameter
        {
            get { return _SensorParameter; }
            set { _SensorParameter = value; }
        }

        #region 核心Convert方法

        private TC istcConverter = TC.S;

        public STC_S_Converter(TSensorTechnicalIndicator parameter, double precisionLimit)
            : base(precisionLimit)
        {
            // With an as-cast this is null for any other indicator type, and the exception that
            // follows is caught in GetEA and TtoE.
            _SensorParameter = parameter as STCTechnicalIndicator;
        }

        /// <summary>
        /// 电信号(mV)->温度(℃)
        /// </summary>
        /// <param name="e">电信号(mV)</param>
        public override double EtoT(double e)
        {
            double result = ERROR_VALUE;
            double x = istcConverter.ConvertToTemperature(e); //标准温度

            int time = 0;
            double minT = x - 20;
            double maxT = x + 20;
            double X = 0;
            // These two initial residual values are overwritten inside the loop before use; only
            // TResult decides whether the loop runs at all.
            double minResult = TtoE(x - 20);
            double maxResult = TtoE(x + 20);
            double TResult = 0;

            X = (minT + maxT) / 2;
            TResult = TtoE(X) - e;
            try
            {
                // Bisection runs on TtoE(X) − e for up to 101 passes. Opposite signs at the
                // midpoint and at minT move maxT down; otherwise minT moves up.
                while (time <= 100 && Math.Abs(TResult) > this.PrecisionLimit && TResult != 0)
                {
                    X = (minT + maxT) / 2;
                    TResult = TtoE(X) - e;

                    minResult = TtoE(minT) - e;
                    maxResult = TtoE(maxT) - e;

                    if (TResult * minResult < 0)
                    {
                        maxT = X;
                    }
                    else
                    {
                        minT = X;
                    }
                    time++;

                    // When the root is not bracketed, the interval is rebuilt as x ± 20·time,
                    // widening by 20 ℃ each pass.
                    if (TResult > 0 && minResult > 0 && maxResult > 0 || TResult < 0 && minResult < 0 && maxResult < 0)
                    {
                        minT = x - 20 * time;
                        maxT = x + 20 * time;
                    }
                }
                // After 101 passes, the midpoint is kept only if it equals a bound, that is, once
                // the interval can shrink no further in double precision.
                if (time > 100)
                {
                    X = (minT + maxT) / 2;
                    if (X == minT || X == maxT)
                        result = X;
                    else
                        result = ERROR_VALUE;
                }
                else
                {
                    result = X;
                }
            }
            catch
            {
                result = ERROR_VALUE;
            }
            return result;
        }

        /// <summary>
        /// 温度(℃)->电信号(mV)
        /// </summary>
        /// <param name="t">温度(℃)</param>
        public override double TtoE(double t)
        {
            double result = ERROR_VALUE;
            // This is computed before the branch; if it is null, the eas[0] access throws and the
            // catch returns ERROR_VALUE.
            double[] eas = this.GetEA();

            try
            {
                // Below 400 ℃ the deviation is proportional to t, from zero at 0 ℃ to the
                // deviation at ts[0]. That deviation comes from calling TtoE(ts[0]), which takes
                // the quadratic branch when ts[0] is at least 400. Example: with ts[0] = 500 and
                // 0.010 mV there, t = 200 adds 0.004 mV.
                if (t < 400) //400℃以下 使用零点误差修正
                {
                    double[] ts = _SensorParameter.GetTArgs();
                    double ea = TtoE(ts[0]) - istcConverter.ConvertToElectrical(ts[0]);
                    double soure_ea = t * ea / (ts[0]);
                    result = istcConverter.ConvertToElectrical(t) + soure_ea;
                }
                else //使用经验公式修正
                {
                    // At or above 400 ℃, the fitted a + b·t + c·t² gives the deviation in mV.
                    double source_ea = CalcY(eas[0], eas[1], eas[2], t);
                    double result_ea = istcConverter.ConvertToElectrical(t);
                    if (source_ea != ERROR_VALUE && result_ea != ERROR_VALUE) result = result_ea + source_ea;
                }
            }
            catch
            {
                result = ERROR_VALUE;
            }

            return result;
        }

        /// <summary>
        /// 获取修正的温度和电信号数组
        /// </summary>
        public double[] GetEA()
        {
            try
            {
                double[] ea = _SensorParameter.GetEArgs();
                double[] ts = _SensorParameter.GetTArgs();

                // Only the first three calibration points are used, and each voltage becomes its
                // deviation from the standard S-type voltage before fitting.
                ea[0] = ea[0] - istcConverter.ConvertToElectrical(ts[0]);
                ea[1] = ea[1] - istcConverter.ConvertToElectrical(ts[1]);
                ea[2] = ea[2] - istcConverter.ConvertToElectrical(ts[2]);

                double a = CoefficientA(ts[0], ea[0], ts[1], ea[1], ts[2], ea[2]);
                double b = CoefficientB(ts[0], ea[0], ts[1], ea[1], ts[2], ea[2]);
                double c = CoefficientC(ts[0], ea[0], ts[1], ea[1], ts[2], ea[2]);

                // The array returned here holds the coefficients a, b and c, not deviations.
                ea = new double[] { a, b, c };

                return ea;
            }
            catch
            {
                // Fewer than three points or a missing parameter object ends here with null.
                return null;
            }
        }

        /// <summary>
        /// 求解三元一次方程y=a+b*x+c*x*x
        /// </summary>
        /// <param name="x1">横坐标1</param>
        /// <param name="y1">纵坐标1</param>
        /// <param name="x2">横坐标2</param>
        /// <param name="y2">纵坐标2</param>
        /// <param name="x3">横坐标3</param>
        /// <param name="y3">纵坐标3</param>
        /// <returns>方程系数a</returns>
        private static double CoefficientA(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double result = 0;
            try
            {
                // Gives the constant term of the quadratic through three points, in Lagrange form;
                // the x values must be distinct for a finite result. For (0,1), (1,3), (2,7),
                // which lie on y = 1 + x + x², it gives 1.
                result = y1 * x2 * x3 / ((x1 - x2) * (x1 - x3)) - y2 * x1 * x3 / ((x1 - x2) * (x2 - x3)) + y3 * x1 * x2 / ((x2 - x3) * (x1 - x3));
            }
            catch
            {
                result = ERROR_VALUE;
            }
            return result;
        }

        /// <summary>
        /// 求解三元一次方程y=a+b*x+c*x*x
        /// </summary>
        /// <param name="x1">横坐标1</param>
        /// <param name="y1">纵坐标1</param>
        /// <param name="x2">横坐标2</param>
        /// <param name="y2">纵坐标2</param>
        /// <param name="x3">横坐标3</param>
        /// <param name="y3">纵坐标3</param>
        /// <returns>方程系数b</returns>
        private static double CoefficientB(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double result = 0;
            try
            {
                // Gives the linear coefficient; the same example points give (−6)/(−2) − (−4)/(−2)
                // = 1.
                result = (y1 - y2) * (x2 + x3) / ((x1 - x2) * (x3 - x1)) - (y2 - y3) * (x1 + x2) / ((x2 - x3) * (x3 - x1));
            }
            catch
            {
                result = ERROR_VALUE;
            }

            return result;
        }

        /// <summary>
        /// 求解三元一次方程y=a+b*x+c*x*x
        /// </summary>
        /// <param name="x1">横坐标1</param>
        /// <param name="y1">纵坐标1</param>
        /// <param name="x2">横坐标2</param>
        /// <param name="y2">纵坐标2</param>
        /// <param name="x3">横坐标3</param>
        /// <param name="y3">纵坐标3</param>
        /// <returns>方程系数c</returns>
        private static double CoefficientC(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double result = 0;
            try
            {
                // The second divided difference of the three points is the x² coefficient; the
                // example points give −1 + 2 = 1.
                result = (y1 - y2) / ((x1 - x2) * (x1 - x3)) - (y2 - y3) / ((x2 - x3) * (x1 - x3));
            }
            catch
            {
                result = ERROR_VALUE;
            }

            return result;
        }

        /// <summary>
        /// 通过给a、b、c三个值开方程求出Y
        /// </summary>
        /// <param name="a"> a为方程式中的常数</param>
        /// <param name="b"> b为x方程式中的x的系数</param>
        /// <param name="c"> c为方程式中的x*x的系数</param>
        /// <param name="x"> 代入方程式的x值</param>
        /// <returns> 返回Y值</returns>
        private static double CalcY(double a, double b, double c, double x)
        {
            double result = 0;

            // TtoE passes the GetEA coefficients here in the order a, b, c.
            result = a + b * x + c * x * x;

            return result;
        }

        /// <summary>
        /// 通过给a、b、c三个值开方程求出x
        /// </summary>
        /// <param name="a">a为常数</param>
        /// <param name="b">b为x的系数</param>
        /// <param name="c">c为x平方的系数</param>
        /// <param name="y">y为假设定的变量</param>
        /// <returns> 返回x值</returns>
        private static double CalcX(double a, double b, double c, double y)
        {
            double result = ERROR_VALUE;

            double source_x;
            // Solves a + b·x + c·x² = y taking only the +√ root; a zero c or a negative
            // discriminant gives ERROR_VALUE.
            double inroot = b * b - 4 * (a - y) * c;
            if (c != 0 && inroot >= 0)
            {
                source_x = (-1 * b + Math.Sqrt(inroot)) / (2 * c);
            }
            else
            {
                source_x = ERROR_VALUE;
            }
            result = source_x;
            return result;
        }
        #endregion
    }
}
