/*
 * Settings window exported as the "SysCalMultipointWindow" UI visualizer. Its code-behind loads
 * the XAML and declares a scroll boundary handler.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows.Controls;

using System.Windows.Input;
using ZALVOTRA.Util;
using ZALVOTRA.Configuration;
using ZALVOTRA.Controls;
using ZALVOTRA.Helper;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SysCalMultipointWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("SysCalMultipointWindow")]
    public partial class SysCalMultipointWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public SysCalMultipointWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The body is empty, so the event stays unhandled and WPF's boundary feedback still moves
        /// the window at the scroll limit.
        /// </summary>
        void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
        }
    }
}
