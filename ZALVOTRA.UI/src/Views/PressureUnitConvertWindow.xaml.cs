/*
 * Code-behind that only loads the XAML; unlike the sibling settings windows it derives from
 * MaterialDesignDialogHostWindow, so its behaviour comes from markup and that base.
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
    [ExportUIVisualizer("PressureUnitConvertWindow")]
    public partial class PressureUnitConvertWindow : MaterialDesignDialogHostWindow
    {
        public PressureUnitConvertWindow()
        {
            InitializeComponent();
        }
    }
}
