/*
 * Code-behind for the control center window: a plain WPF Window, exported through
 * ExportUIVisualizerAttribute as "ControlCenterWindow", that only loads its XAML layout.
 */
using System.Windows;
using PrinoTo.Framework;
using PrinoTo.Localization;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ControlCenterWindow.xaml 的交互逻辑   控制中心窗口
    /// </summary>

    [ExportUIVisualizerAttribute("ControlCenterWindow")]
    public partial class ControlCenterWindow : Window
    {
        public ControlCenterWindow()
        {
            InitializeComponent();
        }
    }
}
