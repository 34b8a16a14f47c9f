/*
 * Exported under the key WifiAdvancedSetupWindow; the code-behind only loads the XAML layout,
 * leaving other behaviour to SettingWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// WifiAdvancedSetupWindow.xaml 的交互逻辑  WLAN 高级设置界面
    /// </summary>
    [ExportUIVisualizer("WifiAdvancedSetupWindow")]
    public partial class WifiAdvancedSetupWindow : SettingWindow
    {
        public WifiAdvancedSetupWindow()
        {
            InitializeComponent();
        }
    }
}
