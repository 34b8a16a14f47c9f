/*
 * Code-behind for the control center's lock screen: a WindowBase, exported through
 * ExportUIVisualizerAttribute as "LockScreenWindow", whose constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// LockScreenWindow.xaml 的交互逻辑  控制中心锁屏界面
    /// </summary>
    [ExportUIVisualizerAttribute("LockScreenWindow")]
    public partial class LockScreenWindow : WindowBase
    {
        public LockScreenWindow()
        {
            InitializeComponent();
        }
    }
}
