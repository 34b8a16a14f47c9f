/*
 * Holds the names and paths for a separate startup-screen process and sends display messages to
 * it. SendShowMessage builds a StartupScreenIPCMessage from the current theme, the text and the
 * main-page flag. It then scans every running process and calls StartScreenMailService.SendMessage
 * once for each process whose name starts with ProcessName. ShowWindowOnStartupScreen reads the
 * main window's native handle only when the target host is DirectX.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using PrinoTo.Configuration;
using PrinoTo.Framework.AppServices.IPC;
using PrinoTo.Framework.IPCMessages;

namespace PrinoTo.Framework.AppServices
{
    /// <summary>
    /// 启动屏幕服务
    /// </summary>
    public class StartupScreenService
    {
        private static string _processName = "PrinoTo.StartupScreen";
        public static string ProcessName
        {
            get { return _processName; }
        }

        private static string _storagePath = "StartupScreen";
        public static string StoragePath
        {
            get { return _storagePath; }
        }

        /// <summary>
        /// Computed once at type initialization from the directory of the running executable.
        /// </summary>
        private static string _name = Path.Combine(System.Windows.Forms.Application.StartupPath, "PrinoTo.StartupScreen.exe");
        public static string Name
        {
            get
            {
                return _name;
            }
            // The private setter discards its value, so Name always returns the path computed at
            // startup.
            private set
            {
            }
        }

        private static string _windowName = "StartupWindow";
        public static string WindowName
        {
            get
            {
                return _windowName;
            }
        }

        public static void SendShowMessage(string message, bool isEnterMainPage = false)
        {
            // IsDark comes from UserConfig, not from any argument, so callers cannot choose the
            // theme sent.
            StartupScreenIPCMessage msg = new StartupScreenIPCMessage()
            {
                IsDark = UserConfig.Instance.Theme == ThemeType.Dark,
                ShowMessage = message,
                IsEnterMainPage = isEnterMainPage,
            };
            // Process names have no ".exe" suffix, and the prefix test also matches longer names.
            // With no matching process nothing is sent; with two, the same message is sent twice.
            Process[] processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                if (process.ProcessName.StartsWith(ProcessName))
                {
                    StartScreenMailService.Instance.SendMessage(msg);
                }
            }
        }

        public static void ShowWindowOnStartupScreen()
        {
            if (SystemConfig.TargetHost == TargetHost.DirectX)
            {
                // WindowInteropHelper.Handle is IntPtr.Zero if the main window's native window has
                // not been created yet.
                IntPtr mainWindowHandler = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            }
        }
    }
}
