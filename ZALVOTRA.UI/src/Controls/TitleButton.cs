/*
 * A WPF Button subclass that adds three dependency properties, Hint and Text (strings defaulting
 * to empty) and IsCanSelect (a bool defaulting to false), each registered with a change callback.
 * The static constructor makes WPF look up a default style keyed by TitleButton instead of
 * Button's. The CLR properties only wrap GetValue and SetValue, so styles, bindings and code all
 * go through the property system.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Controls
{
    public class TitleButton: System.Windows.Controls.Button
    {
        /// <summary>
        /// The registered name "Hint" must match the CLR property name for XAML and bindings to
        /// resolve it.
        /// </summary>
        public static readonly DependencyProperty HintProperty = DependencyProperty.Register(
            "Hint", typeof(string), typeof(TitleButton), new PropertyMetadata(string.Empty, HintChanged));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TitleButton), new PropertyMetadata(string.Empty, TextChanged));
        public static readonly DependencyProperty IsCanSelectProperty = DependencyProperty.Register(
            "IsCanSelect", typeof(bool), typeof(TitleButton), new PropertyMetadata(false, IsCanSelectChanged));
        /// <summary>
        /// Runs once per type; without this override the control would keep Button's default style.
        /// </summary>
        static TitleButton() 
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleButton), 
                new FrameworkPropertyMetadata(typeof(TitleButton)));
        }

       
        public string Hint
        {
            // The cast holds because the property is registered with type string.
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        private static void HintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public bool IsCanSelect
        {
            // Unboxes the stored value, which is false until it is set.
            get => (bool)GetValue(IsCanSelectProperty);
            set => SetValue(IsCanSelectProperty, value);
        }

        private static void IsCanSelectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
