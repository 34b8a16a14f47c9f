/*
 * Measures a TextBlock's text with the block's own font settings, wrapped at its current
 * ActualWidth. The text counts as trimmed when the measured height exceeds ActualHeight or the
 * measured width exceeds MaxWidth. Layout must already have run, because ActualWidth and
 * ActualHeight are 0 before it.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using System.Windows.Interop;

namespace PrinoTo.Framework
{
    internal static class TextBlockExtensions
    {
        /// <summary>
        /// 檢查文字是否被截斷
        /// </summary>
        /// <param name="view">要檢查的文字塊</param>
        /// <returns></returns>
        public static bool IsTextTrimmed(this TextBlock view)
        {
            Typeface typeface = new Typeface(view.FontFamily, view.FontStyle, view.FontWeight, view.FontStretch);
            FormattedText formattedText = new FormattedText(view.Text, Thread.CurrentThread.CurrentCulture, view.FlowDirection, typeface, view.FontSize, view.Foreground);
            formattedText.MaxTextWidth = view.ActualWidth;
            bool isTextTrimmed = (formattedText.Height > view.ActualHeight) || (formattedText.Width > view.MaxWidth);
            return isTextTrimmed;
        }
    }
}
