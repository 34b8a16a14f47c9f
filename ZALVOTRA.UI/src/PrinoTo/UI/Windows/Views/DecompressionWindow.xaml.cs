/*
 * Registers this window under the name "DecompressionWindow" through ExportUIVisualizer; its
 * constructor only loads the XAML layout.
 */
using PrinoTo.Windows.UI;
using Microsoft.VisualBasic.Devices;
using ZALVOTRA.Common;

namespace PrinoTo.UI.Windows.Views
{
    /// <summary>
    /// DecompressionWindow.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("DecompressionWindow")]
    public partial class DecompressionWindow
    {
        public DecompressionWindow()
        {
            this.InitializeComponent();
        }
    }
}
