/*
 * Shows a dialog with a title, a message and either a success or an error icon, plays the prompt
 * tone when the user config enables it, and closes with a true dialog result when OK is pressed.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.MaterialDesignThemesBase;
using System.Windows;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// InformationDialog.xaml 的交互逻辑
    /// </summary>
    public partial class InformationDialog : WindowBase
    {
        public InformationDialog(string title, string message, bool isSuccess = true)
        {
            InitializeComponent();

            txbTitle.Text = title;
            txbMessage.Text = message;

            // Hidden rather than Collapsed keeps each icon's layout space, so both states take up
            // the same area.
            if (isSuccess)
            {
                imgSuccess.Visibility = Visibility.Visible;
                imgError.Visibility = Visibility.Hidden;
            }
            else
            {
                imgSuccess.Visibility = Visibility.Hidden;
                imgError.Visibility = Visibility.Visible;
            }

            if (UserConfig.Instance.IsEnablePromptTone)
                SoundHelper.PlayShowDialog();
        }

        /// <summary>
        /// In WPF, setting DialogResult only works when the window was opened with ShowDialog, and
        /// the caller receives this value from that call.
        /// </summary>
        private void CloseWindow(bool result)
        {
            DialogResult = result;

            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }
    }
}
