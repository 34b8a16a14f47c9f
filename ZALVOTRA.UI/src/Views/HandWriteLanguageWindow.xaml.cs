/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as HandWriteLanguageWindow;
 * construction only loads its XAML-defined content.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Enums;
using System.Windows;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("HandWriteLanguageWindow")]
    public partial class HandWriteLanguageWindow : MaterialDesignDialogHostWindow
    {
        public HandWriteLanguageWindow() : base()
        {
            InitializeComponent();
        }
    }
}
