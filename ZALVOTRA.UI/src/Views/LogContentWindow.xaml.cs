/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as LogContentWindow; construction only
 * loads its XAML-defined content.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("LogContentWindow")]
    public partial class LogContentWindow : MaterialDesignDialogHostWindow
    {
        public LogContentWindow()
            : base()
        {
            InitializeComponent();
        }
    }
}
