/*
 * Code-behind that only loads the XAML; the window's content and behaviour come from markup and
 * SettingWindow.
 */
using PrinoTo.Windows.UI;
using PrinoTo.Framework;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA.Views
{
    [ExportUIVisualizer("StabilityJudgmentWindow")]
    public partial class StabilityJudgmentWindow : SettingWindow
    {
        public StabilityJudgmentWindow()
        {
            InitializeComponent();
        }
    }
}
