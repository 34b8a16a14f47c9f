/*
 * Rounds a double to a total digit length. GetDigits(value, length) counts the integer digits of
 * value against the powers of ten in _roundLimit and subtracts that count from length to get the
 * decimal places. Round and RoundToString then apply those places with Math.Round's default
 * half-to-even rule.
 */
using System;

namespace PrinoTo.Framework
{
    public class DataLengthRound
    {
        public static double Round(double value, int length)
        {
            // <= 0 不處理
            if (length <= 0)
                return value;

            int digits = GetDigits(value, length);

            // 傳回轉換結果
            return Math.Round(value, digits);
        }

        public static string RoundToString(double value, int length)
        {
            // <= 0 不處理
            if (length <= 0)
                return value.ToString();

            int digits = GetDigits(value, length);

            // 傳回轉換結果
            return Math.Round(value, digits).ToString("F" + digits.ToString());
        }

        /// <summary>
        /// For 123.456 with length 5, the value first falls below 1000 at index 2, so it has 3
        /// integer digits and 2 decimals remain. Magnitudes of 1e9 or more match no limit and get 0
        /// decimals, as does any length smaller than the integer digit count.
        /// </summary>
        public static int GetDigits(double value, int length)
        {
            int vDigits = -1;
            double dMax = Math.Abs(value);

            for (int i = 0; i < _roundLimit.Length; ++i)
            {
                if (dMax < _roundLimit[i])
                {
                    vDigits = i + 1;
                    break;
                }
            }

            if (vDigits < 0)
                vDigits = 0;
            else
                vDigits = length - vDigits;

            if (vDigits < 0)
                vDigits = 0;
            return vDigits;
        }

        /// <summary>
        /// Counts how many times |value| must be multiplied by 10 to reach 1, so 0.05 needs 2. Zero
        /// and values of magnitude 1 or more give 0.
        /// </summary>
        public static int GetDigits(double value)
        {
            double dMax = Math.Abs(value);

            if (dMax == 0)
            {
                return 0;
            }
            else
            {
                int vDigits = 0;
                while (true)
                {
                    if (dMax >= 1.0)
                    {
                        break;
                    }
                    vDigits++;
                    dMax *= 10;
                }
                return vDigits;
            }
        }

        /// <summary>
        /// Length 2 gives 0.01 and length 0 gives 1. Negative lengths return 1.0 instead of a power
        /// of ten above 1.
        /// </summary>
        public static double GetResolution(int length)
        {
            if (length < 0)
                return 1.0;
            return Math.Pow(10, -length);
        }

        static double[] _roundLimit = new double[] { 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };
    }
}
