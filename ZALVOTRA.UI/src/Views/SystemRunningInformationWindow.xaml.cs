/*
 * Code-behind for a SettingWindow exported as SystemRunningInformationWindow; it loads its XAML
 * content and absorbs scroll-boundary touch feedback.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Input;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("SystemRunningInformationWindow")]
    public partial class SystemRunningInformationWindow : SettingWindow
    {
        public SystemRunningInformationWindow()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handling the event stops the window from shifting when a touch pan reaches the scroll
        /// end.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
