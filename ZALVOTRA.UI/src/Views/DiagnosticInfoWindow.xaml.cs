/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as DiagnosticInfoWindow; the
 * constructor only builds the XAML-declared content.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("DiagnosticInfoWindow")]
    public partial class DiagnosticInfoWindow : MaterialDesignDialogHostWindow
    {
        public DiagnosticInfoWindow() : base()
        {
            InitializeComponent();
        }
    }
}
