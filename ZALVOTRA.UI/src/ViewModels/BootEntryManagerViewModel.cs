/*
 * Lets the user choose the program Windows starts as its shell at logon, and lets the user leave
 * the app for the desktop. The constructor reads the current Winlogon Shell value into
 * BootEntryItem. SelectBootEntry offers explorer.exe or eshell.exe, asks for a restart, writes the
 * registry and then calls RestartSystem. On BCH90 hosts it also points the Shell Launcher value at
 * the startup screen. On other hosts, choosing eshell writes the startup screen path into Winlogon
 * Shell instead. ReStart asks for a restart over Nng on BCH90 or relaunches the process on Other
 * hosts, then shuts the WPF application down.
 */
using PrinoTo.Controls.UC.Framework.Behavior;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Logging;
using PrinoTo.Utils;
using Microsoft.Win32;
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm;
using ZALVOTRA.UKMan;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Path = System.IO.Path;
using Application = System.Windows.Application;
using PrinoTo.Windows.Interfaces;
using System.Windows.Forms;
using PrinoTo.Windows.Mvvm;
using MessageBox = System.Windows.MessageBox;

using PrinoTo.Configuration;
using PrinoTo.NngComm.Enums;
using ZALVOTRA.NngComm.CommMsg;


namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("BootEntryManagerViewModel")]
    public  class BootEntryManagerViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Shell Launcher key; it is only read and written on BCH90 hosts.
        /// </summary>
        private readonly string _bootEmeddedStartUpUrl = @"SOFTWARE\Microsoft\Windows Embedded\EEF\Shell Launcher";

        private readonly string _bootEntryRegeditUrl = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private readonly string _bootEntryRegediKey = "Shell";

        /// <summary>
        /// The choices shown in the selection dialog. The switch cases in SelectBootEntry compare
        /// the dialog result against these same constants, so an entry added here also needs a case
        /// there.
        /// </summary>
        private readonly List<string> _bootEntryList = new List<string>()
            { _bootEntryDesktop, _bootEntryProgram };

        private string _BootEntryItem;

        public IDelegateCommand SelectBootEntryCommand { get; private set; }

        public IDelegateCommand BackToDesktopCommand { get; private set; }

        public string BootEntryItem
        {
            get { return _BootEntryItem; }
            set { SetPropertyValue(ref _BootEntryItem, value, () => BootEntryItem); }
        }

        private const string _bootEntryDesktop = "explorer.exe";
        private const string _bootEntryProgram = "eshell.exe";
        private const string _bootEntryProgramName = "eshell";
        private const string _startUpScreen = "PrinoTo.StartupScreen";
        private const string _startUpDesktopProgramName = "PrinoTo.StartUpDeskTop.exe";
        /// <summary>
        /// Resolved against the folder one level above the assembly's folder, not against the
        /// working directory.
        /// </summary>
        private const string _startUpRelativePath = @"StartUp\PrinoTo.StartupScreen.exe";

        public BootEntryManagerViewModel()
        {
            SelectBootEntryCommand = new DelegateCommand<string>(SelectBootEntry);
            BackToDesktopCommand = new DelegateCommand(BackToDesktop);
            // Reads through the 64-bit registry view, so a 32-bit process sees the real Winlogon
            // key and not the WOW6432Node copy.
            BootEntryItem = Regedit32To64Helper.GetValueWithRegView(RegistryHive.LocalMachine, _bootEntryRegeditUrl,
                _bootEntryRegediKey, RegistryView.Registry64).ToString();
        }

        /// <summary>
        /// Asks for confirmation, opens Explorer, ends every process whose name matches the UI,
        /// then shuts the application down.
        /// </summary>
        private async void BackToDesktop(object obj)
        {
            var rd = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(rd["Tip"].ToString(),
                rd["ExitToDesktopTip"].ToString());
            var result = dialog.ShowDialog();
            // ShowDialog returns bool?, and only a true result leads to leaving for the desktop.
            if (result.Value)
            {
                // Explorer is started before the UI processes are killed, so a shell is running
                // when the app goes away; the "C:\" argument opens a window at that folder.
                Process.Start(_bootEntryDesktop, "C:\\");
                // Matching is a case-insensitive substring test, so any process whose name
                // contains "ZALVOTRA.UI" is ended.
                KillProcess("ZALVOTRA.UI");
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Nothing is written unless the user confirms both the selection dialog and the restart
        /// question. Any confirmed run ends with a restart.
        /// </summary>
        private async void SelectBootEntry(string obj)
        {
            var rd = LanguageHelper.LanguageResource;
            var selectDialog = new SelectItemDialogViewModel<string>(_bootEntryList,
                BootEntryItem, rd["StartupItem"].ToString(), null);
            // Only a boxed true continues; false, null or any other result leaves the registry
            // unchanged.
            var result = await ShowMaterialDialog(selectDialog);
            if (result is bool resultBool && resultBool == true)
            {
                var msgRes = await PrinoToMessageDialog.ShowDialogQuestion(this,
                    rd["RestartIsRequiredTip"].ToString());
                if ((MessageBoxResult)msgRes == MessageBoxResult.Yes)
                {
                    // Builds the startup screen path one folder above this assembly's folder.
                    // AbsolutePath drops the URI scheme and UnescapeDataString turns "%20" back
                    // into spaces. For example, an assembly in C:\App\Bin gives
                    // C:\App\StartUp\PrinoTo.StartupScreen.exe.
                    var filepath = new Uri(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase))
                        .AbsolutePath.ToString();
                    filepath = Uri.UnescapeDataString(filepath);
                    filepath = Path.GetDirectoryName(filepath);
                    filepath = Path.Combine(filepath, _startUpRelativePath);
                    // On BCH90 the startup screen is started through Shell Launcher, and Winlogon
                    // Shell gets the plain program name that was chosen.
                    if (SystemConfig.TargetHost == TargetHost.BCH90)
                    {
                        var strSetting = Regedit32To64Helper.GetValueWithRegView(RegistryHive.LocalMachine,
                            _bootEmeddedStartUpUrl, _bootEntryRegediKey, RegistryView.Registry64).ToString();
                        // The value is compared first, so the registry is written only when the
                        // stored path differs from the computed one.
                        if (strSetting != filepath)
                        {
                            Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, _bootEmeddedStartUpUrl,
                                _bootEntryRegediKey, filepath, RegistryValueKind.String, RegistryView.Registry64);
                        }

                        // If the result matches no case, Winlogon Shell is left as it was, but the
                        // restart below still runs.
                        switch (selectDialog.Result)
                        {
                            case _bootEntryDesktop:
                                Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, _bootEntryRegeditUrl,
                                    _bootEntryRegediKey, _bootEntryDesktop,
                                    RegistryValueKind.String, RegistryView.Registry64);
                                break;
                            case _bootEntryProgram:
                                Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, _bootEntryRegeditUrl,
                                    _bootEntryRegediKey, _bootEntryProgram,
                                    RegistryValueKind.String, RegistryView.Registry64);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (selectDialog.Result)
                        {
                            case _bootEntryDesktop:
                                Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, _bootEntryRegeditUrl,
                                    _bootEntryRegediKey, _bootEntryDesktop,
                                    RegistryValueKind.String, RegistryView.Registry64);
                                break;
                            case _bootEntryProgram:
                                // Here eshell is replaced by the startup screen path. The
                                // constructor will then read that path back, which matches neither
                                // list entry.
                                Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, _bootEntryRegeditUrl,
                                    _bootEntryRegediKey, filepath,
                                    RegistryValueKind.String, RegistryView.Registry64);
                                break;
                            default:
                                break;
                        }
                    }

                    // Runs for every confirmed selection, including one that changed nothing.
                    RestartSystem();
                }
            }
        }

        /// <summary>
        /// Walks all running processes. If Kill or WaitForExit throws, the message is shown in a
        /// box and the loop goes on with the next process. Win32Exception covers processes that
        /// cannot be ended, and InvalidOperationException covers ones that have already exited.
        /// </summary>
        private void KillProcess(string strProcessesByName)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit(); //这里是为了等线杀死的
                    }
                    catch (Win32Exception ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                    }
                    catch (System.InvalidOperationException ex)
                    {
                        MessageBox.Show(ex.Message.ToString());
                    }
                }
            }
        }

        void RestartSystem()
        {
            ReStart();
        }

        private void ReStart()
        {
            // On BCH90 the restart is requested from the other side over Nng. The call waits for
            // the reply, and the reply itself is discarded.
            if (SystemConfig.TargetHost == TargetHost.BCH90)
            {
                NngClient.Entity.ReqSendAndyRecv(MethodName.RestartZALVOTRA, SerializeType.Json)
                    .GetNngModel<NngReplyMsg>();
            }

            // Invoke runs the shutdown on the UI thread and blocks until it is done, since
            // Shutdown must run on the application's dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (SystemConfig.TargetHost == TargetHost.Other)
                {
                    // Only Other hosts relaunch the executable here; any other host just shuts
                    // down and depends on the Nng request or the registry shell for the next
                    // start.
                    System.Windows.Forms.Application.Restart();
                }

                System.Windows.Application.Current.Shutdown();
            }));
        }
    }
}
