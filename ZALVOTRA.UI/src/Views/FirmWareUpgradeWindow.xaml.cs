/*
 * Code-behind for a dialog-host window exported as a UI visualizer by class name; construction
 * only loads the XAML layout.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using Helper;
using ZALVOTRA.ViewModels;
using System.Windows;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// FirmWareUpgradeWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(nameof(FirmWareUpgradeWindow))]
    public partial class FirmWareUpgradeWindow : MaterialDesignDialogHostWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public FirmWareUpgradeWindow()
        {
            InitializeComponent();
        }
    }
}
