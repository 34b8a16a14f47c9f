/*
 * Code-behind for a SettingWindow exported as ModuleOverpressureRecordWindow; besides loading its
 * XAML content, it absorbs scroll-boundary touch feedback.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using ZALVOTRA.NngComm;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Input;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("ModuleOverpressureRecordWindow")]
    public partial class ModuleOverpressureRecordWindow : SettingWindow
    {
        public ModuleOverpressureRecordWindow()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Handled keeps the boundary feedback from reaching the window, so panning past a
        /// scroll end does not drag the whole window.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
