/*
 * Settings window exported as the "SysCalPointEditWindow" UI visualizer. It loads its XAML and
 * suppresses touch-scroll boundary feedback.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows.Controls;

using System.Windows.Input;
using ZALVOTRA.Configuration;
using ZALVOTRA.Helper;
using ZALVOTRA.Util;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SysCalPointEditWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("SysCalPointEditWindow")]
    public partial class SysCalPointEditWindow : SettingWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public SysCalPointEditWindow()
        {
            InitializeComponent();
        }

        void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from being nudged when a touch pan
            // overshoots the scroll range.
            e.Handled = true;
        }
    }
}
