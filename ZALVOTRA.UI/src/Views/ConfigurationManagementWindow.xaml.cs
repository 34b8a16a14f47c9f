/*
 * Settings window exported as a UI visualizer. Its cancel handler closes it with a false dialog
 * result through CloseWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Controls;
using ZALVOTRA.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ConfigurationManagementWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(nameof(ConfigurationManagementWindow))]
    public partial class ConfigurationManagementWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public ConfigurationManagementWindow()
        {
            InitializeComponent();
        }
        private void CloseWindow(bool result)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog.
            // ShowDialog then returns that value once Close ends the window.
            DialogResult = result;
            Close();
        }
        private void CloseCancle(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }
    }
}
