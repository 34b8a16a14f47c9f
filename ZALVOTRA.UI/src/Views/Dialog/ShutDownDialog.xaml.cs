/*
 * A one-second DispatcherTimer counts _secondsLeft down from CountdownSeconds and rebuilds the
 * countdown text from the two message parts on each tick. Reaching zero, OK and Cancel all end in
 * CloseWindow, which stops the timer, may start the shutdown, then sets DialogResult and closes.
 */
using System.Windows;
using System.Windows.Threading;
using PrinoTo.Framework;

namespace ZALVOTRA.Views.Dialog
{
    /// <summary>
    /// 关机提示：counts down and then shuts down unless cancelled. OK shuts down at once. With
    /// isShutDownWhenClosed false the dialog only answers (true = shut down) and the caller acts.
    /// </summary>
    public partial class ShutDownDialog : WindowBase
    {
        private const int CountdownSeconds = 30;

        /// <summary>
        /// Public field read only inside CloseWindow, so setting it after construction but before
        /// the dialog closes still takes effect.
        /// </summary>
        public bool isShutDownWhenClosed = true;

        private readonly string _messageFormer;
        private readonly string _messageLatter;
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private int _secondsLeft = CountdownSeconds;

        public ShutDownDialog(string title, string prompt, string messageFormer, string messageLatter)
        {
            InitializeComponent();
            txbTitle.Text = title;
            txbPrompt.Text = prompt;
            _messageFormer = messageFormer;
            _messageLatter = messageLatter;
            ShowCountdown();
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        private void ShowCountdown()
        {
            txbCountdown.Text = _messageFormer + _secondsLeft + _messageLatter;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The first tick shows 29, so the thirtieth tick, about 30 seconds after opening,
            // reaches 0 and closes with true.
            _secondsLeft--;
            ShowCountdown();
            if (_secondsLeft <= 0)
            {
                CloseWindow(true);
            }
        }

        private void CloseWindow(bool shutDown)
        {
            // Stopping first keeps a pending tick from closing the window a second time.
            _timer.Stop();
            if (shutDown && isShutDownWhenClosed)
            {
                AppInitializer.StartShutdownProcess();
            }
            DialogResult = shutDown;
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }
    }
}
