/*
 * Exported under the key EthernetSettingsWindow; the code-behind only loads the XAML layout,
 * leaving other behaviour to SettingWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// EthernetSettingsWindow.xaml 的交互逻辑  以太网设置界面
    /// </summary>
    [ExportUIVisualizer("EthernetSettingsWindow")]
    public partial class EthernetSettingsWindow : SettingWindow
    {
        public EthernetSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
