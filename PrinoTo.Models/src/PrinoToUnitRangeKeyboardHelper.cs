/*
 * Declares an attached property that lets any WPF element carry a KeyboardUnitRange, read and
 * written through the static GetUnitRange and SetUnitRange methods.
 */
using System.Windows;

namespace PrinoTo.Models
{
    public class PrinoToUnitRangeKeyboardHelper
    {
        /// <summary>
        /// The property defaults to null and has no change callback, so setting it only stores the
        /// value.
        /// </summary>
        public static readonly DependencyProperty UnitRangeProperty =
            DependencyProperty.RegisterAttached("UnitRange", typeof(KeyboardUnitRange), typeof(PrinoToUnitRangeKeyboardHelper), new PropertyMetadata(null, null));



        public static KeyboardUnitRange GetUnitRange(DependencyObject obj)
        {
            return (KeyboardUnitRange)obj.GetValue(UnitRangeProperty);
        }


        public static void SetUnitRange(DependencyObject obj, KeyboardUnitRange value)
        {
            obj.SetValue(UnitRangeProperty, value);
        }
    }
}
