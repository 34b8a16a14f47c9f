using System.Windows.Controls;
using PrinoTo.Windows.UI;

namespace PrinoTo.Framework
{
    /// <summary>
    /// The view of MessageDialogViewModel (ViewKey "MessageDialog"): title, icon, text and the
    /// buttons, each closing the dialog with its Result.
    /// </summary>
    [ExportUserControlVisualizer("MessageDialog")]
    public partial class MessageDialog : UserControl
    {
        public MessageDialog()
        {
            InitializeComponent();
        }
    }
}
