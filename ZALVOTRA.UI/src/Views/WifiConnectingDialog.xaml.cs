using System.Windows.Controls;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// The waiting dialog of WifiConnectingViewModel: the network being joined and Cancel.
    /// </summary>
    [ExportUserControlVisualizer("WifiConnectingDialog")]
    public partial class WifiConnectingDialog : UserControl
    {
        public WifiConnectingDialog()
        {
            InitializeComponent();
        }
    }
}
