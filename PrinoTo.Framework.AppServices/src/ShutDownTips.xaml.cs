/*
 * Shows a countdown dialog whose cancel button displays the seconds left. It closes by itself with
 * IsCancel false when the count runs out, or with IsCancel true when the CloseWindow mouse handler
 * fires. OnClosing stops the timer whichever way the window is closed.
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
    /// Interaction logic for ShutDownTips.xaml
    /// </summary>
    public partial class ShutDownTips : WindowBase
    {
        /// <summary>
        /// Seconds left in the countdown; it is decremented once per tick and can go below zero.
        /// </summary>
        private int _waittingTime;       //屏保等待时间
        private DispatcherTimer ShowTimer;

        /// <summary>
        /// Reads false after an automatic close and true after the user closes through CloseWindow.
        /// </summary>
        public bool IsCancel { get; set; }

        public ShutDownTips(int seconds)
        {
            InitializeComponent();
            this._waittingTime = seconds;
            ShowTimer = new DispatcherTimer();
            ShowTimer.Tick += new EventHandler(ShowCurTimer);
            ShowTimer.Interval = new TimeSpan(0, 0, 0, 1);//1000
            ShowTimer.Start();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Stopping here covers both the timeout path and the user path.
            ShowTimer.Stop();
        }

        public void ShowCurTimer(object sender, EventArgs e)
        {
            // With seconds = 3 the button reads (3), (2), (1) on the first three ticks, and the
            // fourth tick, about four seconds in, finds 0 and closes.
            if (_waittingTime <= 0)
            {
                IsCancel = false;
                Close();
            }
            CancelButton.Text = "Cancel" + string.Format("({0})", _waittingTime);
            _waittingTime--;
        }

        void CloseWindow(object sender, MouseButtonEventArgs e)
        {
            IsCancel = true;
            Close();
        }
    }
}
