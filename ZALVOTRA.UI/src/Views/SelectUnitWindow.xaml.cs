/*
 * Code-behind that only loads the XAML, so this window's content and behaviour come from its
 * markup, its SettingWindow base and its data context.
 */
using PrinoTo.Windows.UI;
using PrinoTo.Framework;
using PrinoTo.Localization;
using ZALVOTRA.Common;
using ZALVOTRA.ViewModels;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Selbera.Domain;
using Selbera.Domain.RPCServices;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("SelectUnitWindow")]
    public partial class SelectUnitWindow : SettingWindow
    {
        public SelectUnitWindow()
        {
            InitializeComponent();
        }
    }
}
