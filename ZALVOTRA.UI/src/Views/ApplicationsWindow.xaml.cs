/*
 * Exported under the key ApplicationsWindow; the code-behind only loads the XAML layout, leaving
 * other behaviour to SettingWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ApplicationsWindow.xaml 的交互逻辑  应用程序界面
    /// </summary>
    [ExportUIVisualizer("ApplicationsWindow")]
    public partial class ApplicationsWindow : SettingWindow
    {
        public ApplicationsWindow()
        {
            InitializeComponent();
        }
    }
}
