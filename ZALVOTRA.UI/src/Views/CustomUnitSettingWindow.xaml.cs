/*
 * Code-behind for a SettingWindow exported as CustomUnitSettingWindow; besides loading its XAML
 * content, it absorbs touch boundary feedback from two scroll areas.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows;
using System.Windows.Input;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("CustomUnitSettingWindow")]
    public partial class CustomUnitSettingWindow : SettingWindow
    {
        public CustomUnitSettingWindow() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marking the event handled stops it reaching the window, so a touch pan that hits this
        /// scroll area's end does not shift the whole window.
        /// </summary>
        private void svOriginUnit_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Same as above, for the second scroll area.
        /// </summary>
        private void svAddUnit_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
