/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as LanguageWindow; construction only
 * loads its XAML-defined content.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Enums;
using System.Windows;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("LanguageWindow")]
    public partial class LanguageWindow : MaterialDesignDialogHostWindow
    {
        public LanguageWindow() : base()
        {
            InitializeComponent();
        }
    }
}
