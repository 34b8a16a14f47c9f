/*
 * Shows the current time and date in a window and refreshes them every second with a
 * DispatcherTimer started in the constructor. The CloseWindow mouse handler stops the timer and
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PrinoTo.Configuration;
using MaterialDesignThemes.Wpf;

namespace PrinoTo.Framework.AppServices
{
    /// <summary>
    /// Interaction logic for ScreenSaver.xaml
    /// </summary>
    public partial class ScreenSaver : WindowBase
    {
        private DispatcherTimer ShowTimer;

        public ScreenSaver()
        {
            InitializeComponent();
            // Filling the text before starting the timer avoids one second of empty fields.
            ShowTime();
            ShowTimer = new DispatcherTimer();
            ShowTimer.Tick += new EventHandler(ShowCurTimer);
            ShowTimer.Interval = new TimeSpan(0, 0, 0, 1);//1000
            ShowTimer.Start();
        }

        public void ShowCurTimer(object sender, EventArgs e)
        {
            ShowTime();
        }

        private void ShowTime()
        {
            // The formats are read again on every tick, so a change in UserConfig shows within a
            // second.
            ShowTimeText.Text = DateTime.Now.ToString(UserConfig.Instance.TimeSFormat);
            ShowDateText.Text = DateTime.Now.ToString(UserConfig.Instance.DateFormat);
        }

        void CloseWindow(object sender, MouseButtonEventArgs e)
        {
            // The timer is stopped before closing because a running DispatcherTimer keeps ticking
            // and updating this window after it closes.
            ShowTimer.Stop();
            this.Close();
        }
    }
}
