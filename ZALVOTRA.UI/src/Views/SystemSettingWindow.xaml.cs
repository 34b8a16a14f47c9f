/*
 * Exported under the key SystemSettingWindow; the code-behind only loads the XAML layout, leaving
 * other behaviour to SettingWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SystemSettingWindow.xaml 的交互逻辑  系统设置界面
    /// </summary>
    [ExportUIVisualizer("SystemSettingWindow")]
    public partial class SystemSettingWindow : SettingWindow
    {
        public SystemSettingWindow()
        {
            InitializeComponent();
        }
    }
}
