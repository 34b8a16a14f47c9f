/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as CollapseLogContentWindow;
 * construction only loads the XAML-defined content.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("CollapseLogContentWindow")]
    public partial class CollapseLogContentWindow : MaterialDesignDialogHostWindow
    {
        public CollapseLogContentWindow() : base()
        {
            InitializeComponent();
        }
    }
}
