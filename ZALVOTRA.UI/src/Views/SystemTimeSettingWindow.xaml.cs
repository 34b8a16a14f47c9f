/*
 * Code-behind for a MaterialDesignDialogHostWindow exported as SystemTimeSettingWindow; it only
 * loads its XAML content.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("SystemTimeSettingWindow")]
    public partial class SystemTimeSettingWindow : MaterialDesignDialogHostWindow
    {
        public SystemTimeSettingWindow() : base()
        {
            InitializeComponent();
        }
    }
}
