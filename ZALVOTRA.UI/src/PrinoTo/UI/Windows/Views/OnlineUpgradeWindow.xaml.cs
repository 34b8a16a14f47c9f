/*
 * Registers this window under the name "OnlineUpgradeWindow" through ExportUIVisualizer; its
 * constructor does nothing beyond loading the XAML layout.
 */
using PrinoTo.Windows.UI;
using ZALVOTRA.Common;

namespace PrinoTo.UI.Windows.Views
{
    /// <summary>
    /// OnlineUpgradeWindow.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("OnlineUpgradeWindow")]
    public partial class OnlineUpgradeWindow
    {
        /// <summary>
        /// 構造函數
        /// </summary>
        public OnlineUpgradeWindow()
        {
            this.InitializeComponent();
        }
    }
}
