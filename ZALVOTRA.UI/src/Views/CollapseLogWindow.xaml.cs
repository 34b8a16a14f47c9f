/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as CollapseLogWindow; the constructor
 * only builds the XAML-declared content.
 */
using PrinoTo.Framework;
using ZALVOTRA.Enums;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Views
{
    [PrinoTo.Windows.UI.ExportUIVisualizer("CollapseLogWindow")]
    public partial class CollapseLogWindow : MaterialDesignDialogHostWindow
    {
        public CollapseLogWindow()
            : base()
        {
            InitializeComponent();
        }
    }
}
