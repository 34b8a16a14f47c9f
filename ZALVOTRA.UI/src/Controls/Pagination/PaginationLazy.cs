/*
 * Mirrors AllItemsSource into ItemsSource: each time the dependency property changes, its callback
 * hands the new sequence to the ItemsControl, so binding AllItemsSource is what fills the list.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Controls
{
    /// <summary>
    /// An item list filled from AllItemsSource (its look is in Pagination/Themes/Generic.xaml).
    /// </summary>
    public class PaginationLazy : ItemsControl
    {
        /// <summary>
        /// The callback runs only on a change, so the default null never fires it, while setting
        /// null later clears ItemsSource.
        /// </summary>
        public static readonly DependencyProperty AllItemsSourceProperty =
            DependencyProperty.Register(nameof(AllItemsSource), typeof(IEnumerable), typeof(PaginationLazy),
                new PropertyMetadata(null, (d, e) => ((PaginationLazy)d).ItemsSource = (IEnumerable)e.NewValue));

        public IEnumerable AllItemsSource
        {
            get { return (IEnumerable)GetValue(AllItemsSourceProperty); }
            set { SetValue(AllItemsSourceProperty, value); }
        }
    }
}
