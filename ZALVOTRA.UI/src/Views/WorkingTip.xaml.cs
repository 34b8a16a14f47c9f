/*
 * Shows a working message, then after a fixed delay switches to a finish message with an OK
 * button, which closes the window with a true dialog result. The constructor starts a background
 * task that counts once every 100 ms and, on reaching 100, passes the visibility swap to the UI
 * thread.
 */
using PrinoTo.Framework;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// WorkingTip.xaml 的交互逻辑
    /// </summary>
    public partial class WorkingTip : WindowBase
    {
        /// <summary>
        /// Set only from the background task once the wait is over.
        /// </summary>
        private bool _IsFinish { get; set; }

        public WorkingTip(string title, string workingMessage, string finishMessage)
        {
            InitializeComponent();

            txbTitle.Text = title;
            txbWorking.Text = workingMessage;
            txbFinish.Text = finishMessage;

            StartWorking();
        }

        private void CloseWindow(bool result)
        {
            DialogResult = result;

            Close();
        }

        private void StartWorking()
        {
            // count starts at 1 and each pass sleeps before the check, so the finish state appears
            // after 100 sleeps of 100 ms, about ten seconds.
            int count = 1;
            _ = Task.Run(() =>
           {
               while (true)
               {
                   Thread.Sleep(100);
                   if (count == 100)
                   {
                       _IsFinish = true;
                       // Dispatcher.Invoke is needed because the controls belong to the UI thread,
                       // and touching them from the task thread would throw.
                       Dispatcher.Invoke(() =>
                       {
                           imgWorking.Visibility = Visibility.Hidden;
                           txbWorking.Visibility = Visibility.Hidden;

                           imgFinish.Visibility = Visibility.Visible;
                           txbFinish.Visibility = Visibility.Visible;
                           bdOK.Visibility = Visibility.Visible;
                       });
                       break;
                   }
                   count++;
               }
           });
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }
    }
}
