/*
 * Code-behind for a SettingWindow exported as UnitSettingWindow; construction only loads its
 * XAML-defined content.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("UnitSettingWindow")]
    public partial class UnitSettingWindow : SettingWindow
    {
        public UnitSettingWindow() : base()
        {
            InitializeComponent();
        }
    }
}
