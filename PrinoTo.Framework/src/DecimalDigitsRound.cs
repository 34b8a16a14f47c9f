/*
 * Rounding and display formatting for measurement values held as decimal or double. The
 * RoundDecimal, RoundDouble and Round families convert to decimal and round with decimal.Round's
 * half-to-even rule. The *45 family instead rounds by printing a double with the "F" specifier,
 * reparsing the text where a double is returned. The *ByResolution methods snap a value to the
 * nearest multiple of a step. Negative digit counts round to tens, hundreds and so on. String
 * overloads parse with the current culture, treat blank input as 0 or empty text, and on failure
 * fall back to the unrounded value or the original text.
 */
using System;

namespace PrinoTo.Framework
{
    public class DecimalDigitsRound
    {
        /// <summary>
        /// Any exception is caught and the input is returned unrounded; for example, decimal.Round
        /// rejects gDigits above 28 in the non-negative path.
        /// </summary>
        public static decimal RoundDecimal(decimal gValue, int gDigits)
        {
            decimal result = gValue;
            try
            {
                #region 進位
                // Negative digits round to tens, hundreds, etc.: -2 scales 1234 to 12.34, rounds
                // to 12, then scales back to 1200.
                if (gDigits < 0)
                {
                    gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));

                    // decimal.Round uses banker's rounding (half to even), not the 4/5 rule the
                    // region name suggests: 2.5 gives 2.
                    gValue = decimal.Round(gValue, 0);

                    result = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                }
                #endregion
                #region 4捨5入
                else
                {
                    // Non-negative digits round directly under half-to-even, so 2.345m with 2
                    // gives 2.34 and 2.355m gives 2.36.
                    result = decimal.Round(gValue, gDigits);
                }
                #endregion
            }
            catch
            {
                result = gValue;
            }
            // 傳回轉換結果
            return result;
        }
        /// <summary>
        /// Convert.ToDecimal(double) keeps at most 15 significant digits, so 0.1 + 0.2 arrives as
        /// 0.3 before rounding. NaN, infinity and magnitudes beyond decimal's range make that
        /// conversion throw. The catch repeats the same conversion, so those inputs still raise
        /// OverflowException to the caller.
        /// </summary>
        public static decimal RoundDecimal(double gValue, int gDigits)
        {
            decimal result;
            try
            {
                result = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                result = Convert.ToDecimal(gValue);
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static decimal RoundDecimal(string gValue, int gDigits)
        {
            decimal result;
            result = 0;
            // Blank or whitespace-only text returns 0 before any parsing.
            if (gValue.Trim() == "")
            {
                return result;
            }

            try
            {
                result = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                // RoundDecimal(decimal, int) catches its own errors, so this catch only sees a
                // failed Convert.ToDecimal. It repeats that conversion, so unparsable text still
                // throws FormatException.
                result = Convert.ToDecimal(gValue);
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static decimal RoundDecimal(string gValue, string gDigits)
        {
            decimal result;
            result = 0;
            if (gValue.Trim() == "")
            {
                return result;
            }

            // Blank digits mean 0 decimal places.
            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }

            try
            {
                result = RoundDecimal(Convert.ToDecimal(gValue), Convert.ToInt32(gDigits));
            }
            catch
            {
                // A digits string that is not an integer throws in Convert.ToInt32, and this catch
                // returns the parsed value unrounded, so ("3.14159", "x") gives 3.14159.
                result = Convert.ToDecimal(gValue);
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary> 
        /// 取數值指定小數點位數 (一般數據,沿用原判定）
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static double RoundDouble(double gValue, int gDigits)
        {
            // NaN is returned as is. Infinity and values beyond decimal's range throw in
            // Convert.ToDecimal and come back unchanged through the catch.
            if (double.IsNaN(gValue))
                return gValue;

            double result = gValue;

            try
            {
                // Rounding happens on the decimal form. The double 2.675 is stored in binary just
                // below 2.675, but it still converts to 2.675m and rounds to 2.68.
                result = Convert.ToDouble(RoundDecimal(Convert.ToDecimal(gValue), gDigits));
            }
            catch
            {
                result = gValue;
            }

            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static double RoundDouble(string gValue, int gDigits)
        {
            double result = 0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return result;
                }

                result = DataConverter.ToDouble(gValue);

                result = RoundDouble(result, gDigits);
            }
            catch
            {
                // Only parse errors reach here, because RoundDouble(double, int) swallows its own.
                // The repeated parse therefore throws the same exception to the caller.
                result = DataConverter.ToDouble(gValue);
            }
            // 傳回轉換結果
            return result;

        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static double RoundDouble(string gValue, string gDigits)
        {
            double result = 0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return result;
                }

                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }

                // An int.Parse failure on gDigits lands in the catch, which returns the parsed
                // value unrounded, so ("1.2345", "a") gives 1.2345.
                int digits = int.Parse(gDigits);

                result = DataConverter.ToDouble(gValue);

                result = RoundDouble(result, digits);
            }
            catch
            {
                result = DataConverter.ToDouble(gValue);
            }
            // 傳回轉換結果
            return result;

        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static string Round(decimal gValue, int gDigits)
        {
            // Returns text rather than a number so that trailing zeros survive: (1.5m, 3) gives
            // "1.500". Any exception, such as gDigits above 28, gives an empty string.
            string result = "";
            try
            {
                #region 進位
                // Negative digits print the rounded value with F0. For (1250m, -2) the value
                // scales to 12.5, rounds half-to-even to 12, and prints "1200".
                if (gDigits < 0)
                {
                    gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));

                    gValue = decimal.Round(gValue, 0);

                    gValue *= Convert.ToDecimal(Math.Pow(10, gDigits * -1));

                    result = gValue.ToString("F0");
                }
                #endregion
                #region 4捨5入
                else
                {
                    gValue = decimal.Round(gValue, gDigits);

                    result = gValue.ToString("F" + gDigits.ToString());
                }
                #endregion
            }
            catch
            {
                result = "";
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static string Round(double gValue, int gDigits)
        {
            string result = "";
            // NaN gives an empty string. Infinities return the fixed markers "-OL" and "+OL"
            // before the decimal conversion, which cannot represent them. Finite values beyond
            // decimal's range throw in that conversion and yield an empty string.
            if (double.IsNaN(gValue))
                return result;
            try
            {
                if (double.IsInfinity(gValue))
                {
                    return double.IsNegativeInfinity(gValue) ? "-OL" : "+OL";
                }
                result = Round(Convert.ToDecimal(gValue), gDigits);
            }
            catch
            {
                result = "";
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數，並且增添+-符號(符合顯示規則)
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static string RoundWithSymbol(double gValue, int gDigits)
        {
            // A positive value gains "+" only when its rounded text differs from zero printed in
            // the same format, so (0.004, 2) gives "0.00" and (0.006, 2) gives "+0.01". Negative
            // values keep the "-" that Round produces. Infinities are not special-cased here: they
            // fail the decimal conversion and give an empty string.
            string result = "";
            if (double.IsNaN(gValue))
                return result;
            try
            {
                result = Round(Convert.ToDecimal(gValue), gDigits);

                if (result != (0.ToString("F" + gDigits.ToString())) && gValue > 0)
                    result = "+" + result;
            }
            catch
            {
                result = "";
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static string Round(string gValue, int gDigits)
        {
            string result = "";
            // Blank text gives an empty string. Text the current culture cannot parse is returned
            // as given, so "N/A" stays "N/A".
            if (gValue.Trim() == "")
            {
                return result;
            }
            try
            {
                double gSourceData = DataConverter.ToDouble(gValue);
                result = Round(gSourceData, gDigits);
            }
            catch
            {
                result = gValue;
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// 取數值指定小數點位數
        /// </summary>
        /// <param name="gValue">源數值</param>
        /// <param name="gDigits">進位位數</param>
        /// <returns></returns>
        public static string Round(string gValue, string gDigits)
        {
            string result = "";
            if (gValue.Trim() == "")
            {
                return result;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                // A non-integer gDigits also lands in the catch and returns gValue unchanged
                // rather than a rounded value.
                int digits = int.Parse(gDigits);
                double gSourceData = DataConverter.ToDouble(gValue);
                result = Round(gSourceData, digits);
            }
            catch
            {
                result = gValue;
            }
            // 傳回轉換結果
            return result;
        }

        #region 四捨五入方法
        /// <summary>
        /// Rounds by printing with the "F" specifier and parsing the text back, both in the current
        /// culture. A midpoint such as 2.5 with 0 digits therefore becomes 3, where the
        /// decimal-based RoundDouble gives 2. Negative digits scale by a power of ten first: (1234,
        /// -2) becomes 12.34, prints "12", and returns 1200.
        /// </summary>
        public static double RoundDouble45(double gValue, int gDigits)
        {
            double result = gValue;
            try
            {
                string decimalFormat = "";

                if (gDigits < 0)
                {
                    gValue *= Math.Pow(10, gDigits);

                    decimalFormat = gValue.ToString("F0");

                    gValue = DataConverter.ToDouble(decimalFormat);

                    result = gValue * Math.Pow(10, gDigits * -1);
                }
                #endregion
                #region 4捨5入
                else
                {
                    decimalFormat = gValue.ToString("F" + gDigits.ToString());

                    result = DataConverter.ToDouble(decimalFormat);
                }
            }
            catch
            {
                result = gValue;
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// Uses the same blank, parse and fallback rules as RoundDouble(string, int), but rounds
        /// with RoundDouble45.
        /// </summary>
        public static double RoundDouble45(string gValue, int gDigits)
        {
            double result = 0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return result;
                }

                result = DataConverter.ToDouble(gValue);

                result = RoundDouble45(result, gDigits);
            }
            catch
            {
                result = DataConverter.ToDouble(gValue);
            }
            // 傳回轉換結果
            return result;

        }

        public static double RoundDouble45(string gValue, string gDigits)
        {
            double result = 0;
            try
            {
                if (gValue.Trim() == "")
                {
                    return result;
                }

                if (gDigits.Trim() == "")
                {
                    gDigits = "0";
                }

                // An invalid gDigits makes the catch return the parsed value unrounded.
                int digits = int.Parse(gDigits);

                result = DataConverter.ToDouble(gValue);

                result = RoundDouble45(result, digits);
            }
            catch
            {
                result = DataConverter.ToDouble(gValue);
            }
            // 傳回轉換結果
            return result;

        }

        /// <summary>
        /// Non-negative digits simply print with "F", so (2.5, 0) gives "3" and (1.2, 3) gives
        /// "1.200". Negative digits go through the same scale, print, reparse and rescale steps as
        /// RoundDouble45, then print with F0. NaN gives an empty string.
        /// </summary>
        public static string Round45(double gValue, int gDigits)
        {
            string result = "";
            if (double.IsNaN(gValue))
                return result;
            try
            {
                #region 進位
                if (gDigits < 0)
                {
                    gValue *= Math.Pow(10, gDigits);

                    gValue = DataConverter.ToDouble(gValue.ToString("F0"));

                    gValue *= Math.Pow(10, gDigits * -1);

                    result = gValue.ToString("F0");
                }
                #endregion
                #region 4捨5入
                else
                {
                    result = gValue.ToString("F" + gDigits.ToString());
                }
                #endregion
            }
            catch
            {
                result = "";
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// Formats like Round45, then adds "+" when gValue is positive and the text is not zero in
        /// the same format, so (0.6, 0) gives "+1" while (0.3, 0) stays "0". The sign test reads
        /// gValue after any rescaling, which keeps the original sign.
        /// </summary>
        public static string RoundDeviation45(double gValue, int gDigits)
        {
            string result = "";
            if (double.IsNaN(gValue))
                return result;
            try
            {
                #region 進位
                if (gDigits < 0)
                {
                    gValue *= Math.Pow(10, gDigits);

                    gValue = DataConverter.ToDouble(gValue.ToString("F0"));

                    gValue *= Math.Pow(10, gDigits * -1);

                    result = gValue.ToString("F0");
                }
                #endregion
                #region 4捨5入
                else
                {
                    result = gValue.ToString("F" + gDigits.ToString());
                }
                #endregion
                if (result != (0.ToString("F" + gDigits.ToString())) && gValue > 0)
                    result = "+" + result;
            }
            catch
            {
                result = "";
            }
            // 傳回轉換結果
            return result;
        }

        /// <summary>
        /// Blank text gives an empty string, and unparsable text is returned unchanged, as in
        /// Round(string, int).
        /// </summary>
        public static string Round45(string gValue, int gDigits)
        {
            string result = "";
            if (gValue.Trim() == "")
            {
                return result;
            }
            try
            {
                double gSourceData = DataConverter.ToDouble(gValue);
                result = Round45(gSourceData, gDigits);
            }
            catch
            {
                result = gValue;
            }
            // 傳回轉換結果
            return result;
        }

        public static string Round45(string gValue, string gDigits)
        {
            string result = "";
            if (gValue.Trim() == "")
            {
                return result;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }
            try
            {
                // A non-integer gDigits returns gValue unchanged through the catch.
                int digits = int.Parse(gDigits);
                double gSourceData = DataConverter.ToDouble(gValue);
                result = Round45(gSourceData, digits);
            }
            catch
            {
                result = gValue;
            }
            // 傳回轉換結果
            return result;
        }
        #endregion


        /// <summary>
        /// 取得數據小數點位數
        /// </summary>
        /// <param name="data">數據</param>
        /// <returns></returns>
        public static int GetDataDigits(double data)
        {
            // Finds the fewest decimal places i, from 0 to 14, at which printing with F{i} and
            // parsing back reproduces the value exactly. For 1.25, places 0 and 1 fail and 2
            // succeeds. Values needing more places return 15, and so does NaN, which never
            // compares equal.
            int maxLimitDigits = 15;
            int result = 0;
            for (int i = 0; i < maxLimitDigits; i++)
            {
                if (double.Parse(data.ToString("F" + i)) == data)
                {
                    result = i;
                    break;
                }
                if (i == maxLimitDigits - 1)
                {
                    result = maxLimitDigits;
                }
            }

            return result;
        }

        /// <summary>
        /// Snaps gSourceData to the nearest multiple of the step gFormatData × gMPL and prints it
        /// with as many decimals as the step has. For 12.345 with step 0.01 × 5 = 0.05, the loop
        /// finds 2 decimals, 12.345 / 0.05 = 246.9 rounds to 247, and 247 × 0.05 prints "12.35".
        /// </summary>
        public static string RoundDataByResolution(double gSourceData, double gFormatData, double gMPL)
        {
            string result = "";
            try
            {
                if (double.IsNaN(gSourceData))
                {
                    result = "";
                    return result;
                }

                // A NaN step returns the source in default ToString form without rounding, while a
                // NaN source has already returned empty text.
                if (double.IsNaN(gFormatData))
                {
                    result = gSourceData.ToString();
                    return result;
                }

                // The explicit decimal casts keep about 15 significant digits. An infinite source
                // throws here, and the catch returns empty text.
                decimal source = (decimal)gSourceData;
                decimal unit = (decimal)gFormatData;
                decimal unitMPL = Convert.ToDecimal(gMPL);
                // A zero or negative multiplier returns empty text.
                if (unitMPL <= 0)
                {
                    result = "";
                    return result;
                }

                int sp = 1;
                if (source < 0)
                {
                    sp = -1;
                }

                unit *= unitMPL;

                bool bFlag = false;
                decimal numTemp = 1;
                // When the step is a positive whole number, both values are divided by 10 raised
                // to the step's digit count, so the step becomes a fraction; the result is later
                // scaled back and printed with F0. Step 1 × 50 = 50 gives numTemp 100 and unit
                // 0.5, so 1234 becomes 12.34, snaps to 12.5, and prints "1250".
                if (unit > 0 && decimal.Truncate(unit) == unit)
                {
                    bFlag = true;
                    string str = decimal.Truncate(unit).ToString("F0");
                    numTemp = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(str.Length)));
                    source /= numTemp;
                    unit /= numTemp;
                }
                // iTemp counts how many times the step must be multiplied by 10 until it has no
                // fractional part, which is its number of decimal places: 0.05 becomes 0.5, then
                // 5, giving 2. A negative step leaves the loop at once with 0.
                int iTemp = 0;
                decimal temp = unit;

                //人數點位數
                while (decimal.Truncate(temp) - temp < 0)
                {
                    temp *= 10;
                    iTemp++;
                }

                // Math.Round on a decimal rounds the quotient half-to-even, so an exact 2.5 steps
                // goes to 2. A zero step divides by zero, and the catch returns empty text.
                source /= unit;
                source = decimal.Truncate(Math.Round(source, 0)) * unit;
                if (!bFlag)
                {
                    result = source.ToString("F" + iTemp.ToString());
                }
                else
                {
                    source *= numTemp;
                    result = source.ToString("F0");
                }

                sp++;
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Performs the same snapping as RoundDataByResolution and also records the sign of the
        /// source in sp, which decides the "+" prefix at the end.
        /// </summary>
        public static string RoundDeviationByResolution(double gSourceData, double gFormatData, double gMPL)
        {
            string result = "";
            try
            {
                if (double.IsNaN(gSourceData))
                {
                    result = "";
                    return result;
                }

                if (double.IsNaN(gFormatData))
                {
                    result = gSourceData.ToString();
                    return result;
                }
                decimal source = (decimal)gSourceData;
                decimal unit = (decimal)gFormatData;
                decimal unitMPL = Convert.ToDecimal(gMPL);
                if (unitMPL <= 0)
                {
                    result = "";
                    return result;
                }

                int sp = 0;
                if (source > 0)
                {
                    sp = 1;
                }
                else if (source < 0)
                {
                    sp = -1;
                }

                unit *= unitMPL;

                bool bFlag = false;
                decimal numTemp = 1;
                if (unit > 0 && decimal.Truncate(unit) == unit)
                {
                    bFlag = true;
                    string str = decimal.Truncate(unit).ToString("F0");
                    numTemp = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(str.Length)));
                    source /= numTemp;
                    unit /= numTemp;
                }
                int iTemp = 0;
                decimal temp = unit;

                //人數點位數
                while (decimal.Truncate(temp) - temp < 0)
                {
                    temp *= 10;
                    iTemp++;
                }

                source /= unit;
                source = decimal.Truncate(Math.Round(source, 0)) * unit;
                if (!bFlag)
                {
                    result = source.ToString("F" + iTemp.ToString());
                }
                else
                {
                    source *= numTemp;
                    result = source.ToString("F0");
                }

                // "+" is added only for a positive source whose text is not zero printed with
                // iTemp decimals. Source 0.02 with step 0.05 prints "0.00" without a sign.
                if (result != (0.ToString("F" + iTemp.ToString())) && sp == 1)
                    result = "+" + result;
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Numeric form of RoundDataByResolution. NaN inputs, a non-positive multiplier and any
        /// exception all return gSourceData unchanged instead of empty text.
        /// </summary>
        public static double RoundDoubleDataByResolution(double gSourceData, double gFormatData, double gMPL)
        {
            double result = double.NaN;
            try
            {
                if (double.IsNaN(gSourceData))
                {
                    result = gSourceData;
                    return result;
                }

                if (double.IsNaN(gFormatData))
                {
                    result = gSourceData;
                    return result;
                }

                decimal source = (decimal)gSourceData;
                decimal unit = (decimal)gFormatData;
                decimal unitMPL = Convert.ToDecimal(gMPL);
                if (unitMPL <= 0)
                {
                    result = gSourceData;
                    return result;
                }

                int sp = 1;
                if (source < 0)
                {
                    sp = -1;
                }

                unit *= unitMPL;

                bool bFlag = false;
                decimal numTemp = 1;
                if (unit > 0 && decimal.Truncate(unit) == unit)
                {
                    bFlag = true;
                    string str = decimal.Truncate(unit).ToString("F0");
                    numTemp = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(str.Length)));
                    source /= numTemp;
                    unit /= numTemp;
                }
                int iTemp = 0;
                decimal temp = unit;

                //人數點位數
                while (decimal.Truncate(temp) - temp < 0)
                {
                    temp *= 10;
                    iTemp++;
                }

                source /= unit;
                source = decimal.Truncate(Math.Round(source, 0)) * unit;
                if (!bFlag)
                {
                    // The decimal result is converted back to double and rounded again to iTemp
                    // places through RoundDouble, so the 0.05 example returns 12.35.
                    result = RoundDouble(Convert.ToDouble(source), iTemp);
                }
                else
                {
                    // Whole-number steps are rescaled by numTemp and rounded to 0 decimals.
                    source *= numTemp;
                    result = RoundDouble(Convert.ToDouble(source), 0);
                }

                sp++;
            }
            catch
            {
                result = gSourceData;
            }

            return result;
        }

        /// <summary>
        /// Shorthand overloads that forward an empty unit and no sign prefix.
        /// </summary>
        public static string GetBindingValue(double numericValue, int roundDigits)
        {
            return GetBindingValue(numericValue, roundDigits, "", false);
        }
        public static string GetBindingValue(double numericValue, int roundDigits, string unit)
        {
            return GetBindingValue(numericValue, roundDigits, unit, false);
        }
        /// <summary>
        /// NaN yields an empty string with no unit. Otherwise the text comes from Round, or from
        /// RoundWithSymbol when symbolRound is set, and unit is appended directly, so (1.234, 2, "
        /// mm") gives "1.23 mm". An empty result from those helpers still gets the unit appended.
        /// </summary>
        public static string GetBindingValue(double numericValue, int roundDigits, string unit, bool symbolRound)
        {
            string strValue = "";
            if (double.IsNaN(numericValue))
                strValue = "";
            else
            {
                if (!symbolRound)
                    strValue = Round(numericValue, roundDigits) + unit;
                else
                    strValue = RoundWithSymbol(numericValue, roundDigits) + unit;
            }

            return strValue;
        }


        /// <summary>
        /// 依指定精度尾數補0轉換數據
        /// </summary>
        /// <param name="numericValue"></param>
        /// <param name="roundDigits"></param>
        /// <returns></returns>
        public static string TailComplementZeroToCertainDigits(double numericValue, int roundDigits)
        {
            // Pads with zeros only when the value has fewer decimals than roundDigits: (1.5, 3)
            // goes through GetBindingValue and gives "1.500". A value with as many decimals or
            // more is not shortened but printed in full through its decimal form, so (1.23456, 2)
            // gives "1.23456". NaN takes the GetBindingValue path and gives an empty string.
            string strValue = "";

            int numericDigits = GetDataDigits(numericValue);

            if (numericDigits < roundDigits || double.IsNaN(numericValue))
            {
                strValue = GetBindingValue(numericValue, roundDigits);
            }
            else
            {
                strValue = ((decimal)numericValue).ToString();
            }

            return strValue;
        }
    }
}
