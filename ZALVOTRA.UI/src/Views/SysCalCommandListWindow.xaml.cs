/*
 * Settings window exported under the string key "SysCalCommandListWindow" as a UI visualizer; its
 * code-behind only loads the XAML.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows.Controls;
using ZALVOTRA.Helper;
using ZALVOTRA.Configuration;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SysCalCommandListWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("SysCalCommandListWindow")]
    public partial class SysCalCommandListWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public SysCalCommandListWindow()
        {
            InitializeComponent();
        }
    }
}
