using System.Globalization;

namespace PrinoTo.Configuration
{
    public class MultiLanguageBase
    {
        /// <summary>
        /// Joins texts into one phrase: run together for Chinese and Japanese, one space between them otherwise.
        /// </summary>
        public static string CombineMultiLanguage(List<string> texts)
        {
            string language = CultureInfo.CurrentUICulture.Name;
            string separator = language == "zh-CN" || language == "zh-TW" || language == "ja-JP" ? string.Empty : " ";
            return texts == null ? string.Empty : string.Join(separator, texts);
        }
    }
}
