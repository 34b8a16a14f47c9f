/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as BatteryParameterWindow; the base
 * window is set up first, then the XAML-declared content is built.
 */
using ZALVOTRA.Models;
using ZALVOTRA.NngComm;
using ZALVOTRA.ViewModels;
using System.Windows;
using System.Windows.Controls;
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Enums;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("BatteryParameterWindow")]
    /// <summary>
    /// BatteryParameterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatteryParameterWindow : MaterialDesignDialogHostWindow
    {
        public BatteryParameterWindow() : base()
        {
            // Loads the markup after base construction.
            InitializeComponent();
        }
    }
}
