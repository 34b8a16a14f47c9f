/*
 * A list-picking user control that, once loaded, scrolls its ListBox so the selected entry is
 * visible, and swallows touch boundary feedback so panning past the list's end does not shift the
 * host window.
 */
using PrinoTo.Windows.UI;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SelectItemDialog.xaml 的交互逻辑
    /// </summary>
    [ExportUserControlVisualizer("SelectItemDialog")]
    public partial class SelectItemDialog : UserControl
    {
        public SelectItemDialog()
        {
            InitializeComponent();

            Loaded += OnLoad;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            //listBox选项卡滑动条自动滑动到当前选定项
            object item = null;
            int i = 0;
            // Walks ItemsSource to find the entry at SelectedIndex, so ItemsSource must be set by
            // the time Loaded fires. With nothing selected (index -1), no entry matches and item
            // stays null.
            foreach (var s in ListBox.ItemsSource)
            {
                if (i == ListBox.SelectedIndex)
                {
                    item = s;
                }
                i++;
            }
            ListBox.ScrollIntoView(item);
        }

        /// <summary>
        /// Marking the event handled stops WPF from moving the window when a touch pan reaches the
        /// end of the list.
        /// </summary>
        private void ListBox_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
