/*
 * Settings window exported under the string key "SysCalibrationWindow" as a UI visualizer; its
 * code-behind only loads the XAML.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using ZALVOTRA.Helper;
using ZALVOTRA.Controls;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SysCalibrationWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("SysCalibrationWindow")]
    public partial class SysCalibrationWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public SysCalibrationWindow()
        {
            InitializeComponent();
        }
    }
}
