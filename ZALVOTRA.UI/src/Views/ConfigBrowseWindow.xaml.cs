/*
 * Code-behind for a settings window exported as a UI visualizer. Apart from loading its XAML, it
 * only handles scroll boundary feedback.
 */
using System.Windows.Input;
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ConfigBrowseWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(nameof(ConfigBrowseWindow))]
    public partial class ConfigBrowseWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public ConfigBrowseWindow()
        {
            InitializeComponent();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event keeps the window from being nudged when a touch pan hits the end
            // of the scroll range.
            e.Handled = true;
        }
    }
}
