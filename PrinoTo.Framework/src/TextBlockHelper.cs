/*
 * Attached properties that let XAML learn whether a TextBlock's text is cut off. Setting TextValue
 * on a TextBlock hooks its Loaded event. On load, the handler measures the block with
 * IsTextTrimmed and stores the answer in TextIsTrimmed, which defaults to false. Bindings can read
 * TextIsTrimmed, for example to decide when to show the full text.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrinoTo.Framework
{
    /// <summary>
    /// 定義Textblock屬性
    /// </summary>
    public class TextBlockHelper : DependencyObject
    {
        public static readonly DependencyProperty TextValueProperty = DependencyProperty.RegisterAttached("TextValue", typeof(string), typeof(TextBlockHelper), new PropertyMetadata(null, new PropertyChangedCallback(TextValueChange)));
        /// <summary>
        /// 获取文本值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetTextValue(DependencyObject obj)
        {
            return (string)obj.GetValue(TextValueProperty);
        }
        /// <summary>
        /// 設置文本值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetTextValue(DependencyObject obj, string value)
        {
            obj.SetValue(TextValueProperty, value);
        }

        /// <summary>
        /// 文本值變更時掛上載入事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void TextValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TextBlock targets are supported. Each change of TextValue adds the handler
            // again, so after several changes Loaded runs it once per change. The measurement uses
            // the block's Text, not TextValue, and is only redone when Loaded fires.
            TextBlock txtBlock = d as TextBlock;
            txtBlock.Loaded += OnLoaded;
        }
        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            TextBlock txtBlock = sender as TextBlock;
            SetTextIsTrimmed(txtBlock, txtBlock.IsTextTrimmed());
        }


        public static readonly DependencyProperty TextIsTrimmedProperty =
                            DependencyProperty.RegisterAttached("TextIsTrimmed", typeof(bool), typeof(TextBlockHelper), new PropertyMetadata(false));
        public static bool GetTextIsTrimmed(DependencyObject obj)
        {
            return (bool)obj.GetValue(TextIsTrimmedProperty);
        }
        public static void SetTextIsTrimmed(DependencyObject obj, bool value)
        {
            obj.SetValue(TextIsTrimmedProperty, value);
        }

    }
}
