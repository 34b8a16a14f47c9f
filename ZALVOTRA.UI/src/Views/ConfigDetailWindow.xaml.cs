/*
 * Settings window exported as a UI visualizer by class name. Its code only loads the XAML and
 * suppresses touch-scroll boundary feedback.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Configuration;
using System.Windows;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ConfigDetailWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(nameof(ConfigDetailWindow))]
    public partial class ConfigDetailWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public ConfigDetailWindow()
        {
            InitializeComponent();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Setting Handled stops WPF from moving the window when a touch pan overshoots the
            // scroll content.
            e.Handled = true;
        }
    }
}
