/*
 * Code-behind for a dialog-host window registered as a UI visualizer under its class name; it adds
 * nothing beyond loading the XAML layout.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using System.Windows;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(nameof(AboutWindow))]
    public partial class AboutWindow : MaterialDesignDialogHostWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();
        }
    }
}
