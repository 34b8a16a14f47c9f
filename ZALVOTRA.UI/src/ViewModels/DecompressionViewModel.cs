/*
 * Runs the hand-off of a selected upgrade package on a background task that starts in the
 * constructor. The task kills running updater processes, empties the user upgrade folder, copies
 * the package there as a .zip, extracts it with progress, and then launches the updater executable
 * from that folder with a configuration string. Each stage posts a localized message and a percent
 * to bound properties through the dispatcher. All stages share one CancellationTokenSource, which
 * Cancel and GoHomepage trip. After launch, a watcher waits on a named event, relaunches the
 * updater every five seconds until the event is signalled, and then closes the window.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Models;
using PrinoTo.Utils;
using PrinoTo.Windows.Module.Dialog;
using PrinoTo.Windows.Mvvm;
using Nng;
using NngInteractiveFramework;
using ZALVOTRA;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Controller;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selbera.Log;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("FirmWareUpgradeViewModel")]
    public class DecompressionViewModel : WindowViewModelBase
    {
        const string _zipPassWord = "<zip-password>";
        /// <summary>
        /// The leading backslash is needed because StartUpgrade appends this to the folder path by
        /// plain string concatenation rather than Path.Combine.
        /// </summary>
        const string _upgradeExeName = "\\ZALVOTRA.Updater\\ZALVOTRA.Updater.exe";
        /// <summary>
        /// Matched case-insensitively as a substring of process names, so every process whose name
        /// contains this text is killed, both before extraction and by the relaunch watcher.
        /// </summary>
        const string _updateName = "ZALVOTRA.Updater";
        const string _upgradeModulePath = @"assets\module";
        SelectUpgradeFileViewModel.SelectUpgradeFileListItem _selectUpgradeFileListItem;
        /// <summary>
        /// One source is shared by every stage and passed to the delete, copy and unzip helpers, so
        /// a single Cancel or GoHomepage can stop whichever stage is running.
        /// </summary>
        CancellationTokenSource _cancelExtractTokenSource;
        /// <summary>
        /// These localized stage labels are read once, when the view model is constructed, and are
        /// then posted to ProgressMessage as each stage begins.
        /// </summary>
        string _deletingStr = LanguageHelper.LanguageResource["DeletingOldUP"].ToString();
        string _backupStr = LanguageHelper.LanguageResource["BackingUpTheUP"].ToString();
        string _extractingStr = LanguageHelper.LanguageResource["UnzipTheUP"].ToString();
        string _startupStr = LanguageHelper.LanguageResource["StartingTheUP"].ToString();
        private string _ProgressMessage;
        public string ProgressMessage
        {
            get => this._ProgressMessage;
            set => SetPropertyValue(ref this._ProgressMessage, value, () => ProgressMessage);
        }
        /// <summary>
        /// Holds a percent from 0 to 100 rounded to two decimals, written only by
        /// GetExtractPercent, which each helper calls with its own total and progress.
        /// </summary>
        private double _ExtractPercentD;
        public double ExtractPercentD
        {
            get => this._ExtractPercentD;
            set => SetPropertyValue(ref this._ExtractPercentD, value, () => ExtractPercentD);
        }
        /// <summary>
        /// Becomes true once the pipeline reaches the launch stage, just before the updater process
        /// is started.
        /// </summary>
        private bool _IsStartUp;
        public bool IsStartUp
        {
            get => this._IsStartUp;
            set => SetPropertyValue(ref this._IsStartUp, value, () => IsStartUp);
        }
        private SelectUpgradeFileViewModel.SelectUpgradeFileListItem _PackageInfo;
        public SelectUpgradeFileViewModel.SelectUpgradeFileListItem PackageInfo
        {
            get => _PackageInfo;
            set
            {
                SetPropertyValue(ref _PackageInfo, value, () => PackageInfo);
            }
        }
        /// <summary>
        /// This is a named, machine-wide, auto-reset event. The watcher in StartUpgrade waits on
        /// it, and any process that opens the same name and sets it releases one wait.
        /// </summary>
        public EventWaitHandle WatchUpdataStarted = new EventWaitHandle(initialState: false, EventResetMode.AutoReset, "ZALVOTRA_UPDATA_START");

        public DecompressionViewModel(SelectUpgradeFileViewModel.SelectUpgradeFileListItem selectUpgradeFileListItem)
        {
            this.PackageInfo = selectUpgradeFileListItem;
            this._selectUpgradeFileListItem = selectUpgradeFileListItem;
            this._cancelExtractTokenSource = new CancellationTokenSource();
            // The whole pipeline runs off the UI thread, so the error dialog below has to be
            // marshalled back through Application.Current.Dispatcher.
            Task.Run(delegate
            {
                // A false result that follows a user cancel shows no dialog, because the window is
                // already closing.
                if (!Extract() && !_cancelExtractTokenSource.Token.IsCancellationRequested)
                {
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        string message = base.CombineMultiLanguage(new List<string>
                        {
                            LanguageHelper.LanguageResource["Upgrade"],
                            LanguageHelper.LanguageResource["Error"]
                        });
                        InformationDialog informationDialog = new InformationDialog(LanguageHelper.LanguageResource["Tip"], message, false);
                        informationDialog.ShowDialog();
                        Cancel();
                    });
                }
            });
        }

        /// <summary>
        /// The token is cancelled before the base class closes the window, so a copy, unzip or
        /// delete still in progress sees the request.
        /// </summary>
        protected override void Cancel()
        {
            _cancelExtractTokenSource?.Cancel();
            base.Cancel();
        }

        public override void GoHomepage()
        {
            this._cancelExtractTokenSource?.Cancel();
            base.GoHomepage();
        }

        /// <summary>
        /// Each step runs only if the previous one succeeded. The method returns true as soon as
        /// StartUpgradeProgram has been called, because that method catches its own errors. A
        /// failure to kill an updater process ends the whole run.
        /// </summary>
        public bool Extract()
        {
            //关闭升级器进程
            Process[] processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                if (process.ProcessName.ToUpper().Contains(_updateName.ToUpper()))
                {
                    try
                    {
                        process.Kill();
                        // Waiting for exit makes sure the old updater is gone before its folder is
                        // deleted in the next step.
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Exception(ex);
                        return false;
                    }
                }
            }
            //删除旧升级源
            var isDeleteOldSuccess = DeleteOldUpdatePackage();
            if (isDeleteOldSuccess)
            {
                //备份升级包
                string zipPath = BackUpUpdatePackage();
                // BackUpUpdatePackage signals a failed or cancelled copy with an empty string, and
                // the extra existence check also rejects a path whose file is missing.
                if (!string.IsNullOrEmpty(zipPath) && File.Exists(zipPath))
                {
                    //解压升级包到当前文件夹
                    bool isSuccess = ExtractToCurrentFolder(zipPath);
                    if (isSuccess)
                    {
                        //开始升级程序
                        StartUpgradeProgram(this._selectUpgradeFileListItem.PackageType);
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Serves as the progress callback for FileSysHelper and ZipHelper. For example, allLength
        /// 2048 and readLength 512 give 25, which is stored as 25.00. An allLength of zero makes
        /// the double division yield NaN or Infinity rather than throw.
        /// </summary>
        private double GetExtractPercent(double allLength, double readLength)
        {
            var exactPercent = (readLength / allLength) * 100;
            exactPercent = DecimalDigitsRound.RoundDouble(exactPercent, 2);
            // The property is bound to the view, so it is set through the dispatcher helper,
            // because callers run on the background task.
            DispatcherInvoke(() =>
            {
                this.ExtractPercentD = exactPercent;
            });
            return exactPercent;
        }

        private void UpdateProgressMessage(string message)
        {
            DispatcherBeginInvoke(() => this.ProgressMessage = message);
        }

        /// <summary>
        /// 删除旧升级源
        /// </summary>
        private bool DeleteOldUpdatePackage()
        {
            try
            {
                UpdateProgressMessage(_deletingStr);//删除旧升级源
                // An existing folder is deleted with byte-based progress. A missing one is
                // created, so the copy in the next stage has a target folder.
                if (Directory.Exists(PathConfig.Instance.UserUpgradePackage))
                {
                    // The folder's total size is the denominator for the percent, and
                    // currentLength is advanced by reference as each file is removed.
                    var dirSize = FileSysHelper.GetDirectorySize(PathConfig.Instance.UserUpgradePackage);
                    var currentLength = 0d;
                    bool isdelete = FileSysHelper.DirectoryDelete(PathConfig.Instance.UserUpgradePackage, dirSize, ref currentLength,
                        GetExtractPercent, _cancelExtractTokenSource);
                    if (!isdelete)
                    {
                        return false;
                    }
                }
                else
                {
                    Directory.CreateDirectory(PathConfig.Instance.UserUpgradePackage);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any error here is only logged, and the false result leads the constructor's task
                // to show the error dialog.
                LogHelper.Warn(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 备份升级包
        /// </summary>
        private string BackUpUpdatePackage()
        {
            // The path starts as the upgrade folder, and the package's file name is appended when
            // a package path is set.
            string zipPath = PathConfig.Instance.UserUpgradePackage;
            try
            {
                if (!string.IsNullOrEmpty(_selectUpgradeFileListItem.PackagePath))
                    zipPath = Path.Combine(zipPath, Path.GetFileName(_selectUpgradeFileListItem.PackagePath).Replace("*.ppiupdate".Replace("*", ""), ".zip"));
                UpdateProgressMessage(_backupStr);
                bool isCopyed = FileSysHelper.FileCopy(_selectUpgradeFileListItem.PackagePath, zipPath, GetExtractPercent, this._cancelExtractTokenSource);
                // A copy that fails or is cancelled returns an empty path, which Extract treats as
                // failure.
                if (!isCopyed)
                {
                    zipPath = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                // Copy exceptions are reported here on the UI thread, with the localized
                // Upgrade/Error message followed by Cancel.
                DispatcherInvoke<Task>(async () =>
                {
                    var rd = LanguageHelper.LanguageResource;
                    var message = CombineMultiLanguage(new List<string>
                    {
                        rd["Upgrade"],
                        rd["Error"],
                    });
                    InformationDialog dialog = new InformationDialog(rd["Tip"],message, false);
                    dialog.ShowDialog();
                    Cancel();
                });
                zipPath = string.Empty;
            }
            return zipPath;
        }

        private bool ExtractToCurrentFolder(string zipFullPath)
        {
            try
            {
                //解压升级源
                UpdateProgressMessage(_extractingStr);
                // The archive is unpacked into the same folder it was copied into, so the updater
                // executable ends up below UserUpgradePackage, where StartUpgrade looks for it.
                var isSuccess = ZipHelper.UnZipWithPercent(zipFullPath, PathConfig.Instance.UserUpgradePackage, _zipPassWord, true, GetExtractPercent,_cancelExtractTokenSource);
                if (!isSuccess)
                    return false;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                DispatcherInvoke<Task>(async () =>
                {
                    var rd = LanguageHelper.LanguageResource;
                    var message = CombineMultiLanguage(new List<string>
                    {
                        rd["Upgrade"],
                        rd["Error"],
                    });
                    InformationDialog dialog = new InformationDialog(rd["Tip"], message, false);
                    dialog.ShowDialog();
                    Cancel();
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gathers module versions and the host firmware version from the device over NngClient and
        /// writes them into the UpgradeConfig singleton. The string that singleton's ToString
        /// returns is passed to the updater as its command-line arguments.
        /// </summary>
        private void StartUpgradeProgram(UpgradePackageType upgradePackageType)
        {
            UpdateProgressMessage(_startupStr);//启动升级程序
            DispatcherBeginInvoke(() => this.IsStartUp = true); //启动升级程序
            try
            {
                SetModuleUpgradeInfo();

                // The UI language goes to the updater, falling back to the configured default
                // culture when it is null, empty or whitespace.
                string language = NngModelDefine.Entity.Language;
                if (string.IsNullOrWhiteSpace(language))
                {
                    language = SystemConfig.Instance.DefaultCulture;
                }

                UpgradeConfig.Instance.HostApp = GetAppCurrentVersion();
                UpgradeConfig.Instance.Language = language;
                var configPath = UpgradeConfig.Instance.ToString();
                StartUpgrade(PathConfig.Instance.UserUpgradePackage, configPath);
            }
            catch (Exception ex)
            {
                LogHelper.Info("Exception =" + ex.Message);
                DispatcherInvoke<Task>(async () =>
                {
                    Cancel();
                });
            }
            LogHelper.Info("StartUpgradeProgram end ");
        }

        private string GetAppCurrentVersion()
        {
            // This placeholder is returned when the device sends no reply to the product-info
            // request.
            var version = "------";
            var _aboutDataInfo = new NngProductAbout();
            var _reqMsg = NngClient.Entity.ReqSendAndyRecv<object>(MethodName.GetProductInfo, new object());
            if (_reqMsg != null)
            {
                _aboutDataInfo = _reqMsg.GetNngModel<NngProductAbout>();
                version = _aboutDataInfo.ProductFirmwareVersion;
            }
            return version;
        }

        private void SetModuleUpgradeInfo()
        {
            var _reqMsg = NngClient.Entity.ReqSendAndyRecv<object>(MethodName.GetModuleVersions, new object());
            var vsersions = _reqMsg.GetNngModel<NngModuleVsersions>();
            // A reply that is not OK returns before the Clear call, so any earlier
            // ChannelModuleInfos in the singleton are left in place.
            if (vsersions == null || !vsersions.IsOK) return;
            // The list is cleared before refilling, so repeated runs do not collect duplicate
            // module entries.
            UpgradeConfig.Instance.ChannelModuleInfos.Clear();
            if (vsersions?.Modules?.Count > 0)
            {
                foreach (var item in vsersions.Modules)
                {

                    // Null module entries are skipped rather than added as empty channel records.
                    if (item == null)
                    {
                        continue;
                    }
                    UpgradeConfig.Instance.ChannelModuleInfos.Add(new ChannelModuleInfo()
                    {
                        ChannelName = item.Name,
                        ChannelVersion = item.Version,
                        COM = item.PortName,
                        SN = item.SN,
                    });
                }
            }
        }

        /// <summary>
        /// Starts the updater from the extracted folder and then hands off to a watcher task that
        /// owns closing the window.
        /// </summary>
        private void StartUpgrade(string UpgradeExePath, string parameter)
        {
            try
            {
                GC.Collect();
                Process myProcess = new Process();
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.FileName = UpgradeExePath + _upgradeExeName;
                myProcess.StartInfo.Arguments = parameter;
                myProcess.StartInfo.WorkingDirectory = UpgradeExePath;
                myProcess.StartInfo.CreateNoWindow = true;
                myProcess.StartInfo.RedirectStandardOutput = true;
                //启动加载升级器进程
                var isStarted = myProcess.Start();

                if (!isStarted)
                {
                    LogHelper.Warn("StartUpgrade Fail");
                }
                LogHelper.Info("FileName =" + myProcess.StartInfo.FileName);
                LogHelper.Info("Arguments =" + myProcess.StartInfo.Arguments);
                //扫描升级器进程
                Task.Run(delegate
                {
                    // The loop polls the named event every 500 ms. When more than 5000 ms pass
                    // without a signal, it kills matching updater processes, starts a fresh one
                    // and restarts the timer.
                    long tick = Environment.TickCount;
                    while (true)
                    {
                        // A signal from the updater ends the loop, and the window is then
                        // cancelled.
                        if (this.WatchUpdataStarted.WaitOne(500))
                            break;
                        if (Environment.TickCount - tick > 5000)
                        {
                            tick = Environment.TickCount;
                            try
                            {
                                Process[] processes = Process.GetProcesses();
                                foreach (var process in processes)
                                {
                                    if (process.ProcessName.ToUpper().Contains(_updateName.ToUpper()))
                                    {
                                        process.Kill();
                                        process.WaitForExit();
                                    }
                                }
                                myProcess = new Process();
                                myProcess.StartInfo.UseShellExecute = false;
                                myProcess.StartInfo.FileName = UpgradeExePath + _upgradeExeName;
                                myProcess.StartInfo.Arguments = parameter;
                                myProcess.StartInfo.CreateNoWindow = true;
                                var isStart = myProcess.Start();
                                if (!isStart)
                                {
                                    LogHelper.Warn("StartUpgrade Fail");
                                }
                            }
                            catch (Exception ex)
                            {
                                // Relaunch errors are logged and the loop carries on, so retries
                                // continue until the event is signalled.
                                LogHelper.Info("Exception =" + ex.ToString());
                            }
                        }
                    }
                    this.Cancel();
                });
            }
            catch (Exception ex)
            {
                LogHelper.Info("Exception =" + ex.ToString());
                // Errors when building or starting the first process are shown in an error dialog
                // on the UI thread before the window is cancelled.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    PrinoToMessageDialog.ShowDialogError(this, ex.Message);
                    Cancel();
                });
            }
            LogHelper.Info("StartUpgrade end ");
        }

        private void ProcessOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                this.DispatcherInvoke(() =>
                {
                    this.Cancel();
                });
            }
        }
    }
}
