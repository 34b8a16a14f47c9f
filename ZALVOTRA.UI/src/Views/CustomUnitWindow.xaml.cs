/*
 * Code-behind that only loads the XAML, so everything this window shows or does comes from its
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
    [ExportUIVisualizer("CustomUnitWindow")]
    public partial class CustomUnitWindow : SettingWindow
    {
        public CustomUnitWindow()
        {
            InitializeComponent();
        }
    }
}
