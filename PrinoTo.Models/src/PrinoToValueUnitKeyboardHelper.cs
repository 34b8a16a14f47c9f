/*
 * Declares an attached property that lets any WPF element carry a PrinoToValueUnit as its current
 * value, read and written through the static GetCurrentValue and SetCurrentValue methods.
 */
using System.Windows;


namespace PrinoTo.Models
{
    public class PrinoToValueUnitKeyboardHelper
    {
        /// <summary>
        /// The default is null and there is no change callback, so GetCurrentValue returns null
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.RegisterAttached("CurrentValue", typeof(PrinoToValueUnit), typeof(PrinoToValueUnitKeyboardHelper),new PropertyMetadata(null,null));





        public static PrinoToValueUnit GetCurrentValue(DependencyObject obj)
        {
            return (PrinoToValueUnit)obj.GetValue(CurrentValueProperty);


        }


        public static void SetCurrentValue(DependencyObject obj, PrinoToValueUnit value)
        {
            obj.SetValue(CurrentValueProperty, value);
        }
    }
}
