/*
 * Exported under the key ModuleSettingWindow; the code-behind only loads the XAML layout, leaving
 * other behaviour to SettingWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ModuleSettingWindow.xaml 的交互逻辑  模块设置界面
    /// </summary>
    [ExportUIVisualizer("ModuleSettingWindow")]
    public partial class ModuleSettingWindow : SettingWindow
    {
        public ModuleSettingWindow()
        {
            InitializeComponent();
        }
    }
}
