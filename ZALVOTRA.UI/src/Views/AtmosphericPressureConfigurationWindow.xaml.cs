/*
 * Code-behind for a SettingWindow exported as AtmosphericPressureConfigurationWindow; the
 * constructor loads the XAML-defined content and adds no behavior of its own.
 */
using PrinoTo.Framework;
using PrinoTo.Wpf.Helpers;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Media.Media3D;
using ZALVOTRA.NngComm;
using MaterialDesignThemes.Wpf;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("AtmosphericPressureConfigurationWindow")]
    public partial class AtmosphericPressureConfigurationWindow : SettingWindow
    {
        public AtmosphericPressureConfigurationWindow() : base()
        {
            // Runs after the base constructor has finished.
            InitializeComponent();
        }
    }
}
