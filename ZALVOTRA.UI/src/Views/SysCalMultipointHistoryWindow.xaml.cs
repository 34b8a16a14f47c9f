/*
 * Settings window exported as the "SysCalMultipointHistoryWindow" UI visualizer. It loads its XAML
 * and suppresses touch-scroll boundary feedback.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows.Controls;
using ZALVOTRA.Helper;
using System.Windows.Input;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SysCalMultipointHistoryWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("SysCalMultipointHistoryWindow")]
    public partial class SysCalMultipointHistoryWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public SysCalMultipointHistoryWindow()
        {
            InitializeComponent();
        }

        void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event stops the window from being nudged when a touch pan reaches the
            // scroll limit.
            e.Handled = true;
        }
    }
}
