/*
 * Dialog that shows a given title and message. OK sets DialogResult to true and Cancel sets it to
 * false, and both close the window.
 */
using System.Windows;
using Obdalio.Platform;

namespace ZALVOTRA.ShutdownTool
{
    /// <summary>
    /// WarningDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WarningDialog : Window
    {
        public WarningDialog(string title,string message)
        {
            InitializeComponent();
            this.txbTitle.Text = title;
            this.txbMessage.Text = message;
        }
        /// <summary>
        /// Shared by both buttons so the result is always set before the window closes.
        /// </summary>
        private void CloseWindow(bool result)
        {
            this.DialogResult = result;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }
    }
}
