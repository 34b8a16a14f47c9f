/*
 * Code-behind that only loads the XAML; the window's content and behaviour come from markup and
 * the SettingWindow base.
 */
using PrinoTo.Windows.UI;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.ViewModels;
using Selbera.Domain;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("ModuleInfoWindow")]
    public partial class ModuleInfoWindow : SettingWindow
    {
        public ModuleInfoWindow()
        {
            InitializeComponent();
        }
    }
}
