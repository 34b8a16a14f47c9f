using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrinoTo.Framework
{
    public class DataConverter
    {
        /// <summary>
        /// 字串轉數字
        /// </summary>
        /// <param name="gValue">參數值</param>
        /// <returns></returns>
        public static float ToFloat(string gValue)
        {
            // NumberStyles.Float allows surrounding whitespace, a leading sign, a decimal point
            // and an exponent, but not thousands separators. No provider is passed, so the current
            // culture decides the decimal separator, and null or malformed text throws.
            return float.Parse(gValue, NumberStyles.Float);
        }

        /// <summary>
        /// 字串轉小數點數字
        /// </summary>
        /// <param name="gValue">參數值</param>
        /// <returns></returns>
        public static double ToDouble(string gValue)
        {
            return double.Parse(gValue, NumberStyles.Float);
        }
        /// <summary>
        /// Because the exponent is allowed, "1.5e2" parses to 150.
        /// </summary>
        public static decimal ToDecimal(string gValue)
        {
            return decimal.Parse(gValue, NumberStyles.Float);
        }


        /// <summary>
        /// Null or empty text returns false without parsing. NumberStyles.Any also accepts
        /// thousands separators, parentheses for negatives and the currency symbol, so "1,234.5"
        /// yields 1234.5. On a failed parse, TryParse resets value to 0.
        /// </summary>
        public static bool ICStringToDouble(string icStr, out double value)
        {
            value = 0.0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            else
            {
                return double.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            }
        }

        /// <summary>
        /// Decimal twin of ICStringToDouble, with the same empty-input and NumberStyles.Any rules.
        /// </summary>
        public static bool ICStringToDecimal(string icStr, out decimal value)
        {
            value = 0;
            if (string.IsNullOrEmpty(icStr))
            {
                return false;
            }
            else
            {
                return decimal.TryParse(icStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            }
        }


        /// <summary>
        /// float转字符串 数据精度InvariantCulture
        /// </summary>
        /// <param name="valueD">原数值</param>
        /// <returns>字符串</returns>
        public static string FloatToICString(float valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        public static string DoubleToICString(double valueD)
        {
            return valueD.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// digits becomes a fixed-point format string, so (3.14159, 2) gives "3.14" and (2, 3)
        /// gives "2.000", always with '.' as the separator.
        /// </summary>
        public static string DoubleToICString(double valueD, int digits)
        {
            return valueD.ToString(string.Format(CultureInfo.InvariantCulture, "F{0}", digits), CultureInfo.InvariantCulture);
        }

        public static string DecimalToICString(decimal valueM)
        {
            return valueM.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and DBNull.Value both become an empty string, which the Object* parsers then fail
        /// to parse, leaving their out value at 0.
        /// </summary>
        public static string ObjectToString(object obj)
        {
            if (obj == null || obj is DBNull)
                return "";
            else
                return obj.ToString();
        }

        public static bool ObjectToInt32(object obj, out int value)
        {
            value = 0;
            return int.TryParse(ObjectToString(obj), out value);
        }

        public static bool ObjectToDouble(object obj, out double value)
        {
            value = 0.0;
            return double.TryParse(ObjectToString(obj), out value);
        }

        public static bool ObjectToDecimal(object obj, out decimal value)
        {
            value = 0;
            return decimal.TryParse(ObjectToString(obj), out value);
        }

        /// <summary>
        /// Null yields an empty string. An empty format falls back to the default ToString, and all
        /// formatting follows the current culture.
        /// </summary>
        public static string DoubleNullToString(double? data, string format)
        {
            string result = string.Empty;
            if (data.HasValue)
            {
                double targetValue = data.Value;

                if (!string.IsNullOrEmpty(format))
                    result = targetValue.ToString(format);
                else
                    result = targetValue.ToString();
            }
            return result;
        }

        public static string DoubleToString(double data, string format)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(format))
                result = data.ToString(format);
            else
                result = data.ToString();
            return result;
        }

        /// <summary>
        /// A single element that fails to parse makes the whole result null, so "1;x;3" split on
        /// ';' gives null. An empty input string splits into one empty element and also gives null.
        /// </summary>
        public static double[] StringToDoubleArray(string str, char splitChar)
        {
            string[] temp = str.Split(splitChar);
            if (temp.Length == 0)
                return null;
            double[] result = new double[temp.Length];
            for (int i = 0; i < result.Length; ++i)
            {
                if (!double.TryParse(temp[i], out result[i]))
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// The first element is written alone and every later one gets split in front of it, so
        /// {1.5, 2} with ";" gives "1.5;2". An empty array gives "".
        /// </summary>
        public static string JoinWithIC(double[] data, string split)
        {
            if (data.Length == 0)
                return "";
            string result = DoubleToICString(data[0]);
            for (int i = 1; i < data.Length; ++i)
            {
                result += split + DoubleToICString(data[i]);
            }

            return result;
        }

        /// <summary>
        /// Joins the same way as JoinWithIC, but each number is formatted with the current culture,
        /// so the decimal separator can differ from JoinWithIC's output.
        /// </summary>
        public static string JoinWithSplit(List<double> data, string split)
        {
            if (data.Count == 0)
                return "";
            string result = data[0].ToString();
            for (int i = 1; i < data.Count; ++i)
            {
                result += split + data[i].ToString();
            }

            return result;
        }

        /// <summary>
        /// Null or empty input gives an empty list. In non-empty input, any empty or unparsable
        /// segment, such as the middle of "1,,2", throws InvalidCastException, so a partial list is
        /// never returned.
        /// </summary>
        public static List<double> SplitWithIC(string data, char splitChar)
        {
            if (string.IsNullOrEmpty(data))
                return new List<double>();

            string[] target = data.Split(splitChar);
            List<double> result = new List<double>();
            for (int i = 0; i < target.Length; ++i)
            {
                double temp;
                if (ICStringToDouble(target[i], out temp))
                {
                    result.Add(temp);
                }
                else
                {
                    throw new InvalidCastException("Data Conversion Error");
                }
            }

            return result;
        }

        /// <summary>
        /// The comparison is strictly less than tol, so with tol 0 the result is always false. With
        /// tol 0.1, 1.0 and 1.05 compare equal.
        /// </summary>
        public static bool DoubleEqual(double d1, double d2, double tol)
        {
            return Math.Abs(d1 - d2) < tol;
        }

        /// <summary>
        /// Parses with the current culture. A parse that yields infinity counts as failure, though
        /// dValue keeps the infinite value; NaN is not rejected.
        /// </summary>
        public static bool DoubleTryParse(string strValue, out double dValue)
        {
            if (!double.TryParse(strValue, out dValue))
                return false;

            if (double.IsInfinity(dValue))
                return false;

            return true;
        }
    }
}
