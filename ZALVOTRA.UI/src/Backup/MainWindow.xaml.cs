/*
 * A dialog window that closes the startup screen process and forces itself to the foreground once
 * it has loaded. On Escape it ends related processes and shuts the application down. WindowQuit
 * chooses which processes to end by SystemConfig.TargetHost: each branch closes the startup screen
 * and kills processes matching the main program name, the GOV branch first ends eshell, and any
 * other host then starts explorer.exe. KillProcess matches by case-insensitive substring, while
 * the other two helpers need the exact process name.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Framework.Helper;
using PrinoTo.Windows.UI;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Selbera.Log;

namespace ZALVOTRA.Backup
{
    [ExportUIVisualizer("MainWindow")]
    public partial class MainWindow : MaterialDesignDialogHostWindow
    {
        private string MainProgramName = "ZALVOTRA.UI";
        private string StartScreenProgramName = "PrinoTo.StartupScreen";
        private string EshellProgramName = "eshell";

        public MainWindow()
        {
            InitializeComponent();
        }
        private void HomeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            QuitStartupScreen();
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // The native handle exists by the time Loaded fires, so it can be passed to the
            // foreground call here.
            NativeMethods.ForceForegroundWindow(helper.Handle);
        }

        private void HomeWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                WindowQuit();
        }

        private void WindowQuit()
        {
            if (SystemConfig.TargetHost == TargetHost.NORM931)
            {
                QuitStartupScreen();
                KillProcess(MainProgramName);
            }
            else if (SystemConfig.TargetHost == TargetHost.GOV)
            {
                // Eshell is ended before the startup screen and the main program on this host.
                QuitEshellProgram();
                QuitStartupScreen();
                KillProcess(MainProgramName);
            }
            else
            {
                QuitStartupScreen();
                KillProcess(MainProgramName);
                // Only hosts other than NORM931 and GOV get explorer.exe started again after the
                // kills.
                Process.Start("explorer.exe");
            }

            Application.Current.Shutdown();
        }

        private void KillProcess(string strProcessesByName)
        {
            foreach (Process p in Process.GetProcesses())
            {
                // Both names are upper-cased and compared with Contains, so any process whose name
                // merely contains the given text is killed, not only an exact match.
                if (p.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        p.Kill();
                        // WaitForExit blocks the calling UI thread until each matched process has
                        // ended.
                        p.WaitForExit();//等待进程关闭
                    }
                    catch (System.ComponentModel.Win32Exception we)
                    {
                        // Failures here are shown to the user in a message box, whereas the
                        // startup screen and eshell helpers only log them.
                        MessageBox.Show(we.Message.ToString());
                    }
                    catch (InvalidOperationException ie)
                    {
                        MessageBox.Show(ie.Message.ToString());
                    }
                }
            }
        }

        private void QuitStartupScreen()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // The comparison is exact and case-sensitive, unlike the one in KillProcess.
                if (process.ProcessName == StartScreenProgramName)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged, and the loop goes on to the remaining
                        // processes.
                        LogHelper.Info(ex.Message);
                    }
                }
            }
        }

        private void QuitEshellProgram()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName == EshellProgramName)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info(ex.Message);
                    }
                }
            }
        }
    }
}
