/*
 * Shows the startup splash window: a looping loading animation plays until StartupManager reports
 * the UI loaded, and ten seconds later a one-shot timer swaps it for the crash image unless
 * ShowLoadingProgressImage(true) disarms the timer first. Once its native handle exists, the
 * window is forced to the foreground and its messages are hooked into WndProc. Each mouse release
 * is classified into a screen zone, and five zone hits in the required order ask StartupManager to
 * exit to the desktop after a confirmation prompt.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using Application = System.Windows.Application;
using Obdalio.OS.Native;
using System.Collections.Generic;
using System.Windows.Input;
using Obdalio.Log;
using System.Windows.Threading;
using static Obdalio.OS.ApplicationExitWatcher;
using System.Threading;

namespace ZALVOTRA
{
    /// <summary>
    /// LoadingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingWindow : Window
    {
        public const int WM_COPYDATA = 0x4A;
        private const int TouchArea_Width = 100;
        private const int TouchArea_Height = 100;
        /// <summary>
        /// Holds the zone values accepted so far in the exit gesture. Its count is both the
        /// progress and the power of two that the next tap must match.
        /// </summary>
        private readonly List<uint> _TouchValueList = new(5);

        private Timer? imgCrashShowTimer;

        public LoadingWindow()
        {
            InitializeComponent();

            SourceInitialized += LoadingWindow_SourceInitialized;

            // The event is raised from StartupManager's background task rather than the UI thread,
            // so the handler below marshals its work to the dispatcher.
            StartupManager.OnUILoadCompleted += StartupManager_OnUILoadCompleted;
        }

        private void StartupManager_OnUILoadCompleted()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowLoadingProgressImage(false);
            }));
        }

        private void LoadingWindow_SourceInitialized(object? sender, EventArgs e)
        {
            var handle = new WindowInteropHelper(this).Handle;
            NativeMethods.ForceForegroundWindow(handle);

            // From here on, every message sent to this window's HWND passes through WndProc.
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        //自动重播动画
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Rewinding to one second keeps the animation looping only while loading is pending.
            // After UILoadCompleted turns true, the media stays at its end.
            if (!StartupManager.UILoadCompleted)
                ((MediaElement)sender).Position = new TimeSpan(0, 0, 1);
        }

        private void ShowLoadingProgressImage(bool bShow)
        {
            if (bShow)
            {
                imgCrash.Visibility = Visibility.Hidden;
                mediaLoading.Visibility = Visibility.Visible;
                mediaLoading.Position = new TimeSpan(0, 0, 1);

                // The timer is disarmed rather than disposed, so a later call with false can
                // re-arm the same instance.
                if (imgCrashShowTimer != null)
                {
                    imgCrashShowTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            else
            {
                if (imgCrashShowTimer == null)
                {
                    // A Timer built with only a callback has no due time, so it does not fire
                    // until Change below arms it.
                    imgCrashShowTimer = new Timer((o) =>
                    {
                        // The callback runs on a thread-pool thread, so the visibility swap is
                        // pushed to the dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            mediaLoading.Visibility = Visibility.Hidden;
                            imgCrash.Visibility = Visibility.Visible;
                        });

                    });
                }
                // The timer fires once, 10 s after this call. Each new call restarts the 10 s
                // count.
                imgCrashShowTimer.Change(10_000, Timeout.Infinite);
            }
        }

        private void ResetLogo()
        {
            ShowLoadingProgressImage(true);
        }

        private void AddTouchPoint(Point pt)
        {
            uint touchValue = CheckTouchPosition(pt);
            // A tap counts only if its zone value equals 2 raised to the current count: with
            // nothing stored it must be 1, then 2, 4, 8 and 16. Any other value clears the list,
            // and the gesture starts over.
            if (touchValue == Math.Pow(2.0, _TouchValueList.Count))
            {
                _TouchValueList.Add(touchValue);
            }
            else
            {
                _TouchValueList.Clear();
            }

        }

        private uint CheckTouchPosition(Point pt)
        {
            int screenWidth = (int)SystemParameters.PrimaryScreenWidth;
            int screenHeight = (int)SystemParameters.PrimaryScreenHeight;

            // The corners are checked before the center, each as a 100 by 100 area. Horizontal
            // bounds use the window Width, while vertical bounds use the primary screen height.
            // The first matching zone wins, and no match yields Unknown.
            if (pt.X <= TouchArea_Width && pt.Y <= TouchArea_Height)
                return (uint)ETouchPoint.LeftTop;
            else if (pt.X >= Width - TouchArea_Width && pt.Y <= TouchArea_Height)
                return (uint)ETouchPoint.RightTop;
            else if (pt.X >= Width - TouchArea_Width && pt.Y >= screenHeight - TouchArea_Height)
                return (uint)ETouchPoint.RightBottom;
            else if (pt.X <= TouchArea_Width && pt.Y >= screenHeight - TouchArea_Height)
                return (uint)ETouchPoint.LeftBottom;
            else if ((pt.X >= Width / 2 - TouchArea_Width / 2 && pt.X <= Width / 2 + TouchArea_Width / 2) &&
                (pt.Y >= screenHeight / 2 - TouchArea_Height / 2 && pt.Y <= screenHeight / 2 + TouchArea_Height / 2))
                return (uint)ETouchPoint.Center;

            return (uint)ETouchPoint.Unknown;
        }

        private bool IsExitToDesktop()
        {
            // Five accepted taps means the full 1, 2, 4, 8, 16 sequence was entered.
            return (_TouchValueList.Count == 5);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Point touchPt = PointFromScreen(e.GetPosition(this));
            AddTouchPoint(touchPt);

            // Exit shows a Yes/No prompt first. Answering No returns without shutting down and
            // leaves the list as it is.
            if (IsExitToDesktop())
                StartupManager.Exit(true, true, true);

            base.OnMouseDown(e);
        }

    }
}
