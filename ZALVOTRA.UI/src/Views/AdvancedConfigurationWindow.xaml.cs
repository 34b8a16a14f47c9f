/*
 * Code-behind for a SettingWindow exported as AdvancedConfigurationWindow; its only work is
 * building the window's XAML-defined content on construction.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Enums;
using System.Windows;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("AdvancedConfigurationWindow")]
    public partial class AdvancedConfigurationWindow : SettingWindow
    {
        public AdvancedConfigurationWindow() : base()
        {
            InitializeComponent();
        }
    }
}
