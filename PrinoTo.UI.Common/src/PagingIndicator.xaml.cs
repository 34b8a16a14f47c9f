/*
 * A user control that shows one list entry per page, tracks a current page index and offers
 * previous and next buttons. Setting PageCount rebuilds the list with the values 0 to PageCount-1
 * and resets PageIndex to -1. Setting a non-negative PageIndex scrolls the list to that entry and
 * updates which buttons are enabled.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PrinoTo.UI.Common {
    public partial class PagingIndicator : UserControl {
        public PagingIndicator() {
            InitializeComponent();
        }

        public int PageCount {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register(
            "PageCount", typeof(int), typeof(PagingIndicator),
            new FrameworkPropertyMetadata(0, PageCountCallback));
        public static void PageCountCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PagingIndicator page = (PagingIndicator)d;
            ObservableCollection<int> pageList = new ObservableCollection<int>();
            for (int i = 0; i < page.PageCount; i++) pageList.Add(i);
            page.listbox.ItemsSource = pageList;  
            // -1 marks no current page; PageIndexCallback skips negative values, so nothing
            // scrolls or changes the buttons until an index of 0 or more is set.
            page.PageIndex = -1;
        }

        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty,value); }
        }

        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register(
            "PageIndex", typeof(int), typeof(PagingIndicator),
            new FrameworkPropertyMetadata(-1, PageIndexCallback));

        public static void PageIndexCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PagingIndicator page = (PagingIndicator)d;
            if (page.PageIndex < 0) return;
         
            // index
            page.ListViewScroll(page.PageIndex);
            // previous
            page.PreviousBtn.IsEnabled = page.PageIndex == 0 ? false : true;
            // next
            page.NextBtn.IsEnabled = page.PageIndex == page.PageCount - 1 ? false : true;
        }

        private void Previous_Click(object sender,RoutedEventArgs e)
        {
            // Clamps at 0: from index 0, -1 is not above 0, so the index stays 0; from -1 it also
            // becomes 0.
            PageIndex = PageIndex - 1 > 0 ? PageIndex-1: 0;
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            // Clamps at the last page: with PageCount 5 and index 4, 5 is not below 4, so the
            // index stays 4.
            PageIndex = PageIndex + 1 < PageCount - 1 ? PageIndex + 1 : PageCount - 1;
        }

        private void ListViewScroll(int index)
        {
            if (listbox.Items != null && listbox.Items.Count > 0)
            {
                // Items holds PageCount entries, so index must lie between 0 and PageCount-1 here.
                listbox.ScrollIntoView(listbox.Items[index]);
            }
        }
    }
}
