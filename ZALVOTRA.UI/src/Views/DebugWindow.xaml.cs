/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as DebugWindow; construction only
 * loads its XAML-defined content.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("DebugWindow")]
    public partial class DebugWindow : MaterialDesignDialogHostWindow
    {
        public DebugWindow() : base()
        {
            InitializeComponent();
        }
    }
}
