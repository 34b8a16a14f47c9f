/*
 * Settings window exported as a UI visualizer under the string key "MaintenanceWindow"; its
 * code-behind only loads the XAML.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows.Controls;
using ZALVOTRA.Helper;
using ZALVOTRA.Configuration;
using ZALVOTRA.Controls;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// 维护界面
    /// </summary>
    [ExportUIVisualizer("MaintenanceWindow")]
    public partial class MaintenanceWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public MaintenanceWindow()
        {
            InitializeComponent();
        }
    }
}
