/*
 * Manages the screen saver with a singleton that polls once per second on a WPF DispatcherTimer.
 * StartService restarts the timer and StopService halts it. Each tick returns early while a screen
 * saver is running or while IsValidCurrentWindow rejects the open windows, then converts the
 * configured delay from minutes to seconds. The window check accepts three cases: only the main
 * window is open; the main window plus a Visual Studio design-tools window; or any WindowBase that
 * is modal-active and supports the screen saver.
 */
using System;
using System.Windows;
using PrinoTo.Configuration;
using PrinoTo.Framework.AppServices.IPC;
using Selbera.Log;
using System.Windows.Threading;

namespace PrinoTo.Framework.AppServices
{
    /// <summary>
    /// 屏保管理器
    /// </summary>
    public class ScreenSaverManager
    {
        /// <summary>
        /// DispatcherTimer binds to the dispatcher of the thread that creates it, so Instance must
        /// first be touched on the UI thread for ticks to arrive there.
        /// </summary>
        public static readonly ScreenSaverManager Instance = new ScreenSaverManager();

        private DispatcherTimer screenSaverTimer = new DispatcherTimer();
        private ScreenSaverManager()
        {
            screenSaverTimer.Interval = TimeSpan.FromSeconds(1);
            screenSaverTimer.Tick += this.ScreenSaverTimer_Tick;

        }

        /// <summary>
        /// 是否正在运行屏保
        /// </summary>
        public bool IsRunningScreenSaver { get; private set; } = false;



        /// <summary>
        /// 启动服务
        /// </summary>
        public void StartService()
        {
            // Stopping first makes repeated StartService calls begin a fresh one-second interval
            // instead of continuing the old one.
            StopService();
            screenSaverTimer.Start();
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void StopService()
        {
            screenSaverTimer.Stop();
        }


        private void ScreenSaverTimer_Tick(object sender, EventArgs e)
        {
            if (IsRunningScreenSaver)
            {
                return;
            }

            if (!IsValidCurrentWindow())
            {
                return;
            }
            // The setting is in minutes, so a value of 5 gives 300 seconds.
            int delay = UserConfig.Instance.ScreenSaverOnTime * 60;
        }

        private bool IsValidCurrentWindow()
        {
            // Because this runs on every tick, these Info lines are logged once per second.
            if (Application.Current.Windows.Count == 1 && Application.Current.Windows[0] == Application.Current.MainWindow)//不是VS调试时
            {
                LogHelper.Info("非VS调试时");
                return true;
            }
            if (Application.Current.Windows.Count == 2)
            {
                // The full type name is lower-cased before the prefix test, so casing differences
                // in the design-tools window type do not matter.
                if (Application.Current.Windows[0] == Application.Current.MainWindow && Application.Current.Windows[1].GetType().ToString().ToLower().StartsWith("microsoft.visualstudio.designtools.wpftap"))//VS调试时
                {
                    LogHelper.Info("VS调试时");
                    return true;
                }
            }
            // Reached when neither fixed layout matches; one qualifying WindowBase among all open
            // windows is enough.
            foreach (Window window in Application.Current.Windows)
            {
                LogHelper.Info(window.GetType().Name);
                WindowBase windowBase = window as WindowBase;
                if (windowBase != null && windowBase.IsModalActive && windowBase.SupportScreenSaver)
                {
                    return true;
                }
            }
            return false;
        }


    }
}
