/*
 * Exported under the key AwaitWindow; the code-behind only loads the XAML, other behaviour coming
 * from WindowBase.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// AwaitWindow.xaml 的交互逻辑  背光关闭时的待机界面
    /// </summary>
    [ExportUIVisualizer("AwaitWindow")]
    public partial class AwaitWindow : WindowBase
    {
        public AwaitWindow()
        {
            InitializeComponent();
        }
    }
}
