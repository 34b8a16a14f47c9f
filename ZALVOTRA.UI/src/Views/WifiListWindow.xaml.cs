/*
 * Exported under the key WifiListWindow; the code-behind only loads the XAML, leaving other
 * behaviour to SettingWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// WifiListWindow.xaml 的交互逻辑  WLAN 列表界面
    /// </summary>
    [ExportUIVisualizer("WifiListWindow")]
    public partial class WifiListWindow : SettingWindow
    {
        public WifiListWindow()
        {
            InitializeComponent();
        }
    }
}
