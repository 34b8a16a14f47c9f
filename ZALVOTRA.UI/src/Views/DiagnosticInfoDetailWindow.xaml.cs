/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as DiagnosticInfoDetailWindow; the
 * constructor only builds the XAML-declared content.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("DiagnosticInfoDetailWindow")]
    public partial class DiagnosticInfoDetailWindow : MaterialDesignDialogHostWindow
    {
        public DiagnosticInfoDetailWindow() : base()
        {
            InitializeComponent();
        }
    }
}
