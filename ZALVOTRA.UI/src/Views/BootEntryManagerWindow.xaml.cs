/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as BootEntryManagerWindow; it only
 * loads its XAML-defined content when constructed.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("BootEntryManagerWindow")]
    public partial class BootEntryManagerWindow : MaterialDesignDialogHostWindow
    {
        public BootEntryManagerWindow() : base()
        {
            InitializeComponent();
        }
    }
}
