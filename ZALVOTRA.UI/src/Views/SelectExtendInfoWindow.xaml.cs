/*
 * Code-behind that only loads the XAML; the window's content and behaviour come from markup and
 * the SettingWindow base.
 */
using PrinoTo.Windows.UI;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.ViewModels;
using Selbera.Domain;
using Selbera.Domain.Entities;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("SelectExtendInfoWindow")]
    public partial class SelectExtendInfoWindow : SettingWindow
    {
        public SelectExtendInfoWindow()
        {
            InitializeComponent();
        }
    }
}
