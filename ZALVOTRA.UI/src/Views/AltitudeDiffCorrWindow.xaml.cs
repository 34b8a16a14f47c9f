/*
 * Exported under the key AltitudeDiffCorrWindow; the code-behind only loads the XAML layout, other
 * behaviour coming from MaterialDesignDialogHostWindow.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// AltitudeDiffCorrWindow.xaml 的交互逻辑  液位高差修正界面
    /// </summary>
    [ExportUIVisualizer("AltitudeDiffCorrWindow")]
    public partial class AltitudeDiffCorrWindow : MaterialDesignDialogHostWindow
    {
        public AltitudeDiffCorrWindow()
        {
            InitializeComponent();
        }
    }
}
