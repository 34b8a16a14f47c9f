/*
 * Joins the bound values into one display string. They are separated by a space, except when
 * Entity.Language is zh-CN, zh-TW or ja-JP, where nothing is put between them.
 */
using static NngInteractiveFramework.NngModelDefine;
using System;
using System.Windows.Data;

namespace PrinoTo.Framework
{
    public  class MultiLanguageConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return string.Empty;
            }
            string content = string.Empty;
            string spaceStr = " ";
            string language = Entity.Language;
            if (language == "zh-CN" || language == "zh-TW" || language == "ja-JP")
            {
                spaceStr = string.Empty;
            }
            // A null value adds no text but still gets a separator: A, null, B gives "A  B" when
            // the separator is a space.
            for (int i = 0; i < values.Length; i++)
            {
                if (i == 0)
                {
                    content += values[i]?.ToString();
                }
                else
                {
                    content = content + spaceStr + values[i]?.ToString();
                }
            }
            return content;
        }
        /// <summary>
        /// One-way only; nothing is converted back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

}
