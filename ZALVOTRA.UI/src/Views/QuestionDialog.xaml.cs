/*
 * Shows a confirmation dialog with a title and a message, and plays the prompt tone when the user
 * config enables it. OK closes it with a true dialog result and Cancel with false, which the
 * ShowDialog caller reads as the answer.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.MaterialDesignThemesBase;
using System.Windows;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// QuestionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionDialog : WindowBase
    {
        public QuestionDialog(string title, string message)
        {
            InitializeComponent();

            txbTitle.Text = title;
            txbMessage.Text = message;

            if (UserConfig.Instance.IsEnablePromptTone)
                SoundHelper.PlayShowDialog();
        }

        private void CloseWindow(bool result)
        {
            DialogResult = result;

            Close();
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
