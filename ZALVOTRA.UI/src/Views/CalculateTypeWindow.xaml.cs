/*
 * Code-behind for a settings window whose only logic reacts to a combo-box selection change by
 * asking the current view model to call UpdateDividValue.
 */
using PrinoTo.Windows.UI;
using PrinoTo.Framework;
using PrinoTo.Localization;
using ZALVOTRA.Common;
using ZALVOTRA.ViewModels;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Selbera.Domain;
using Selbera.Domain.Enum;
using Selbera.Domain.RPCServices;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("CalculateTypeWindow")]
    public partial class CalculateTypeWindow : SettingWindow
    {
        public CalculateTypeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The pattern match skips the call when DataContext is null or is not a
        /// CalculateTypeViewModel, so a selection change never throws here.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is CalculateTypeViewModel model)
            {
                model.UpdateDividValue();
            }
        }
    }
}
