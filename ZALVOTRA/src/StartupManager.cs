/*
 * Launches and stops the suite of child programs. LoadStartup configures logging, then on a
 * background task it rebuilds the startup list, starts each existing executable minimized after
 * its own delay, and registers an exit watcher whose callback shuts this app down. It then polls
 * for the UI program before setting UILoadCompleted, which raises OnUILoadCompleted. Exit and
 * Restart use the same list to tell each child by name to quit. Exit can also kill the shell
 * processes, start Explorer and shut down the WPF application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Obdalio.Log;
using Obdalio.OS;
using Microsoft.Win32;
using System.ComponentModel;

namespace ZALVOTRA
{
    internal static class StartupManager
    {
        private static readonly List<StartupItem> s_StartupItems = new();

        private const string ExplorerName = "Explorer.exe";
        private const string EShellName = "eshell.exe";

        /// <summary>
        /// Raised on whichever thread sets UILoadCompleted, which is the LoadStartup background
        /// task, so handlers must marshal to the UI thread themselves.
        /// </summary>
        public static event Action? OnUILoadCompleted = null;

        private static bool _UILoadCompleted = false;
        public static bool UILoadCompleted
        {
            get => _UILoadCompleted;
            private set
            {
                // Only a change of value does anything, and only the change from false to true
                // raises the event. Restart resets the flag to false so that the next load raises
                // the event again.
                if (_UILoadCompleted != value)
                {
                    _UILoadCompleted = value;
                    if (_UILoadCompleted)
                        OnUILoadCompleted?.Invoke();
                }
            }
        }


        public static void LoadStartup()
        {
            LogHelper.CreateConfigFileLogger(AppDomain.CurrentDomain.BaseDirectory + "nlog.config");

            var task_startup = Task.Run(async () =>
            {
                //增加0.1s启动延时
                await Task.Delay(100);

                // Clearing first means a second call from Restart holds the four items once rather
                // than appending them again.
                s_StartupItems.Clear();
                s_StartupItems.AddRange(new[]
                {
                    new StartupItem("bll", @"bll\ZALVOTRA.BLL.exe", 0),
                    new StartupItem("ui", @"ui\ZALVOTRA.UI.exe", 1500, true),
                    new StartupItem("wdog", @"bll\ZALVOTRA.WatchDog.exe", 0),
                    new StartupItem("remote", @"remote\ZALVOTRA.Remote.exe", 5000),
                });

                List<Task> uiTasks = new();
                foreach (StartupItem startupItem in s_StartupItems)
                {
                    LogHelper.Info($"{startupItem.Name}: {startupItem.FilePath}");
                    // A missing file is only logged, and the rest of the list still launches.
                    if (File.Exists(startupItem.FilePath))
                    {
                        // Each launch runs on its own task, so the delays overlap from the same
                        // start instead of adding up. The UI starts about 1.5 s after the loop and
                        // Remote about 5 s after it, not 6.5 s.
                        Task task = Task.Run(async () =>
                        {
                            await Task.Delay(startupItem.WaitTimeMilliseconds);

                            ProcessStartInfo procInfo = new(startupItem.FilePath);
                            procInfo.WindowStyle = ProcessWindowStyle.Minimized;
                            // Each child runs with its own executable's folder as its working
                            // directory.
                            procInfo.WorkingDirectory = Path.GetDirectoryName(startupItem.FilePath);
                            _ = Process.Start(procInfo);
                        });
                        if (startupItem.IsUI)
                            uiTasks.Add(task);
                    }
                    else
                    {
                        LogHelper.Warn($"Can't find: {startupItem.Name} : {startupItem.FilePath}");
                    }
                }

                // The callback passed here runs ExitZALVOTRAAll, which calls Exit(false, false):
                // no prompt and no shell kill.
                new ApplicationExitWatcher("ZALVOTRA").Start(() => ExitZALVOTRAAll());

                int count = 0;
                // Polls once a second for up to 60 checks, and once the UI is seen running it
                // waits a further 3 minutes. Either way UILoadCompleted becomes true afterwards.
                // For example, if the UI is found on the fifth check, the flag is set after about
                // 4 s plus 180 s.
                while (count < 60)
                {
                    if (ApplicationExitWatcher.IsAppRunning("UI"))
                    {
                        Task.Delay(3 * 60 * 1000).Wait();
                        break;
                    }
                    else
                    {
                        Task.Delay(1000).Wait();
                    }
                    count++;
                }
                UILoadCompleted = true;
            });

        }

        private static void ExitZALVOTRAAll()
        {
            // Exit ends in Application.Current.Shutdown, which runs on the dispatcher thread, so
            // the watcher callback is marshalled there. Invoke blocks the caller until Exit
            // finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Exit(false, false);
            });
        }

        public static void Restart()
        {
            UILoadCompleted = false;

            Task.Run(() =>
            {
                //发送退出命令
                foreach (var startItem in s_StartupItems)
                {
                    ApplicationExitWatcher.NotifyAppExit(startItem.Name);
                }

                // A fixed 3 s pause separates the exit notifications from the relaunch.
                Thread.Sleep(3000);

                // LoadStartup re-creates the logger and returns as soon as its own background task
                // is queued.
                LoadStartup();
            });
        }

        /// <summary>
        /// 退出主程序
        /// </summary>
        /// <param name="isTip">是否点击返回桌面图标弹出提示?</param>
        /// <param name="isEShellClose">是否关闭eShell程序</param>
        public static void Exit(bool isTip, bool isEShellClose, bool isExplorerStart = true)
        {
            bool isCloseLoad = true;

            // Answering No skips every step below, leaving all children and this app running.
            if (isTip)
            {
                MessageBoxResult result = MessageBox.Show("Are you sure to return to the Desktop?",
                    "Tip", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.No)
                {
                    isCloseLoad = false;
                }
            }

            if (isCloseLoad)
            {
                //发送退出命令
                foreach (var startItem in s_StartupItems)
                {
                    ApplicationExitWatcher.NotifyAppExit(startItem.Name);
                }

                // isExplorerStart has an effect only when isEShellClose is true.
                if (isEShellClose == true)
                {
                    KillProcess(EShellName);
                    // The shell name read from the registry may differ from eshell.exe, so both
                    // names are passed to KillProcess.
                    KillProcess(GetEshellProgramName());
                    if (isExplorerStart)
                        Process.Start(ExplorerName, "C:\\");
                }
                // Shutdown runs whether or not the shell processes were killed.
                Application.Current.Shutdown();
            }
        }


        //获取注册表项中eshell的设置
        private static string GetEshellProgramName()
        {
            string strDefaultShell = "Bootloader.exe";
            string keyname = @"SOFTWARE\Microsoft\Windows Embedded\EEF\Shell Launcher";
            // The key is opened with write access. A missing key gives null, and the default name
            // below is returned.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyname, true) ?? null!;

            if (regKey != null)
            {
                if (regKey.GetValue("Shell") is string strShellPath)
                {
                    if (!string.IsNullOrEmpty(strShellPath))
                    {
                        // Only the file name is kept, since KillProcess matches by process name.
                        // For example, a Shell value of C:\Apps\Shell.exe returns Shell.exe.
                        strDefaultShell = Path.GetFileName(strShellPath);
                    }
                }
            }

            return strDefaultShell;
        }

        //结束相应的进程
        private static void KillProcess(string strProcesses)
        {
            //判断是否为空字符串
            if (string.IsNullOrEmpty(strProcesses)) return;

            //取得进程名
            string? s1 = strProcesses.ToUpper();
            // Uppercasing and then stripping the suffix turns eshell.exe into ESHELL, which
            // compares against ProcessName, a name without an extension.
            if (s1.EndsWith(".EXE"))
            {
                s1 = s1[..^4];
            }

            //查找指定名字的进程
            Process[] proc = Process.GetProcesses();
            foreach (Process p in proc)
            {
                // This is a substring match, so any process whose name contains the stem is
                // killed, not only an exact match.
                if (p.ProcessName.ToUpper().Contains(s1))
                {
                    try
                    {
                        p.Kill();
                        // WaitForExit blocks until each matching process is gone before the loop
                        // moves on. A failed kill shows a message box, and the loop continues with
                        // the next process.
                        p.WaitForExit();
                    }
                    catch (Win32Exception w32ex)
                    {
                        MessageBox.Show(w32ex.Message);
                    }
                    catch (InvalidOperationException ioe)
                    {
                        MessageBox.Show(ioe.Message);
                    }
                }
            }
        }

    }
}
