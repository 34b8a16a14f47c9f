/*
 * Main window code-behind. Once the window has loaded, it ends any process whose name contains the
 * startup-screen name and forces itself to the foreground. Pressing Escape ends processes matching
 * the startup-screen name and this program's name, then shuts the application down.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Obdalio.OS.Native;
using PrinoTo.Framework;
using PrinoTo.Framework.AppServices;
using PrinoTo.Framework.Helper;
using PrinoTo.Framework.Helper.Constants;
using PrinoTo.Windows.UI;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA
{
    [ExportUIVisualizer("MainWindow")]
    public partial class MainWindow : MaterialDesignDialogHostWindow
    {
        private string MainProgramName = "ZALVOTRA.UI";
        private string StartScreenProgramName = "PrinoTo.StartupScreen";

        public MainWindow()
        {
            InitializeComponent();
        }

        private void HomeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            KillProcess(StartScreenProgramName);

            WindowInteropHelper interop = new WindowInteropHelper(this);

            NativeMethods.ForceForegroundWindow(interop.Handle);
        }

        private void HomeWindow_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Escape)
            {
                WindowQuit();
            }
        }

        private void WindowQuit()
        {
            KillProcess(StartScreenProgramName);
            KillProcess(MainProgramName);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Matches by case-insensitive substring, so every process whose name contains the text is
        /// killed, and each kill waits for that process to exit. Access errors and already-exited
        /// errors are shown in a message box and the loop moves on to the next process.
        /// </summary>
        private void KillProcess(string strProcessesByName)
        {
            foreach (Process thisProc in Process.GetProcesses())
            {
                if (thisProc.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        thisProc.Kill();
                        thisProc.WaitForExit();
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                    }
                    catch (InvalidOperationException ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                    }
                }
            }
        }

    }
}
