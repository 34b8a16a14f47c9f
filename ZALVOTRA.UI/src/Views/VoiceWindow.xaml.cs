/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as VoiceWindow; construction only
 * loads its XAML-defined content.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Enums;
using System.Windows;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("VoiceWindow")]
    public partial class VoiceWindow : MaterialDesignDialogHostWindow
    {
        public VoiceWindow() : base()
        {
            InitializeComponent();
        }
    }
}
