namespace PrinoTo.Util
{
    public static class StringHelper
    {
        /// <summary>
        /// True when the text holds none of the given characters (a null text holds none).
        /// </summary>
        public static bool ValidateStringByChars(string value, char[] chars)
        {
            return value == null || value.IndexOfAny(chars) < 0;
        }
    }
}
