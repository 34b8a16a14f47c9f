/*
 * Dialog-host window exported as the "SystemLogWindow" UI visualizer; its constructor only loads
 * the XAML layout.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using Selbera.Log;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// SystemLogWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("SystemLogWindow")]
    public partial class SystemLogWindow : MaterialDesignDialogHostWindow
    {
        public SystemLogWindow()
        {
            InitializeComponent();
        }
    }
}
