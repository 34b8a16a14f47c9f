/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as BatteryManagementWindow;
 * construction runs the base window setup first, then builds the elements declared in the XAML.
 */
using ZALVOTRA.Models;
using ZALVOTRA.NngComm;
using ZALVOTRA.ViewModels;
using System.Windows;
using System.Windows.Controls;
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Enums;
using ZALVOTRA.Selectors;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("BatteryManagementWindow")]
    /// <summary>
    /// BatteryManagementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatteryManagementWindow : MaterialDesignDialogHostWindow
    {
        public BatteryManagementWindow() : base()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
