/*
 * Backs the maintenance window. Most commands open a modal log, diagnostic or settings dialog
 * through _uiVisualizer; SimulateUpgrade instead starts an external updater process from a
 * background task. The constructor wires the commands, sets host-type flags from SystemConfig, and
 * subscribes to the battery insert and remove events on Entity so that IsShowSystemRunningInfo
 * follows battery presence. The upgrade path fills the shared UpgradeConfig.Instance with module
 * versions, host firmware version and language, then serializes it with ToString into the
 * updater's command-line arguments, so every field must be set before that call.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Localization;
using PrinoTo.Models.LogModels;
using PrinoTo.Resources.LanguageResources;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.UI.UserControls;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PrinoTo.AppServices;
using System.Windows.Ink;
using Nng;
using static NngInteractiveFramework.NngModelDefine;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// Maintenance界面ViewModel
    /// </summary>
    [ExportViewModel("MaintenanceViewModel")]
    public class MaintenanceViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Appended directly to the package directory in StartUpgrade, so the leading backslash
        /// supplies the separator: a directory X becomes X\ZALVOTRA.Updater\ZALVOTRA.Updater.exe.
        /// </summary>
        private const string _upgradeExeName = "\\ZALVOTRA.Updater\\ZALVOTRA.Updater.exe"; //升级程序路径
        private const string _updateName = "ZALVOTRA.Updater";//EventName

        #region Properties

        #region 按钮命令

        /// <summary>
        /// 打开系统日志
        /// </summary>
        public IDelegateCommand OpenSystemLogsCommand { get; private set; }

        /// <summary>
        /// 打开Collapse日志
        /// </summary>
        public IDelegateCommand OpenCollapseLogCommand { get; private set; }


        /// <summary>
        /// 诊断数据
        /// </summary>
        public IDelegateCommand CheckDiagnosticDataCommand { get; private set; }

        /// <summary>
        /// 开机项管理
        /// </summary>
        public IDelegateCommand BootEntryManagerCommand { get; private set; }

        /// <summary>
        /// 压力记录
        /// </summary>
        public IDelegateCommand OverpressureRecordCommand { get; private set; }

        /// <summary>
        /// 系统运行信息
        /// </summary>
        public IDelegateCommand SystemRunningInfoCommand { get; private set; }

        /// <summary>
        /// Debug
        /// </summary>
        public IDelegateCommand DebugCommand { get; private set; }

        /// <summary>
        /// 模块版本管理
        /// </summary>
        public IDelegateCommand SimulateUpgradeCommand { get; private set; }

        #endregion

        #region fields

        private bool _IsMFC;
        private bool _IsIPC;
        private bool _IsPC;
        private bool _IsShowSystemRunningInfo;
        #endregion

        #region 属性

        /// <summary>
        /// 是否为MFC,用于控制视图中Debug按钮的显示状态，true;Debug按钮显示；false，Debug按钮隐藏，不可见
        /// </summary>
        public bool IsMFC
        {
            get => _IsMFC;
            set
            {
                SetPropertyValue(ref _IsMFC, value, () => IsMFC);
            }
        }

        /// <summary>
        /// IsIPC and IsPC are set once in the constructor by comparing SystemConfig.TargetHost. At
        /// most one of them can be true, and both are false for any other host value.
        /// </summary>
        public bool IsIPC
        {
            get => _IsIPC;
            set
            {
                SetPropertyValue(ref _IsIPC, value, () => IsIPC);
            }
        }

        public bool IsPC
        {
            get => _IsPC;
            set
            {
                SetPropertyValue(ref _IsPC, value, () => IsPC);
            }
        }


        /// <summary>
        /// Named, so any process opening the same name shares this kernel event. It starts
        /// unsignaled, and because it is auto-reset, each signal releases a single waiter.
        /// </summary>
        public EventWaitHandle WatchUpdataStarted = new EventWaitHandle(false, EventResetMode.AutoReset, "ZALVOTRA_UPDATA_START");//用于退出先关APP(SSD模块升级会自动关机)
        /// <summary>
        /// 界面显示是否显示
        /// </summary>
        public bool IsShowSystemRunningInfo
        {
            get => _IsShowSystemRunningInfo;
            set
            {
                SetPropertyValue(ref _IsShowSystemRunningInfo, value, () => IsShowSystemRunningInfo);
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// isMFC comes from the caller and, per the property's own comment, drives the Debug
        /// button's visibility.
        /// </summary>
        public MaintenanceViewModel(bool isMFC) : base()
        {
            //定义按钮命令的执行
            OpenSystemLogsCommand = new DelegateCommand(OpenSystemLogs);
            OpenCollapseLogCommand = new DelegateCommand(OpenCollapseLog);
            CheckDiagnosticDataCommand = new DelegateCommand(CheckDiagnosticData);
            BootEntryManagerCommand = new DelegateCommand(BootEntryManager);
            OverpressureRecordCommand = new DelegateCommand(OverpressureRecord);
            SystemRunningInfoCommand = new DelegateCommand(SystemRunningInfo);
            DebugCommand = new DelegateCommand(Debug);
            SimulateUpgradeCommand = new DelegateCommand(SimulateUpgrade);//模块升级
            IsMFC = isMFC;
            IsIPC = SystemConfig.TargetHost == TargetHost.IPC;
            IsPC = SystemConfig.TargetHost == TargetHost.PC;
            //显示系统运行信息
            IsShowSystemRunningInfo = SystemStatusManager.Instance.BatteryIsOnline;
            Entity.BatteryInstered += Entity_BatteryInstered;
            Entity.BatteryRemoved += Entity_BatteryRemoved;
        }

        #region method

        /// <summary>
        /// 模块版本管理的实际操作
        /// </summary>
        private void SimulateUpgrade()
        {
            // Runs on a thread-pool thread because the Nng calls below are blocking request/reply
            // round trips. This is also why StartUpgrade's error path marshals back to the
            // Dispatcher.
            Task.Run(() =>
            {
                //获取升级模块信息
                SetModuleUpgradeInfo();
                //获取语言信息：设置主界面为什么语言，UI就是什么语言
                var lang = Entity.Language;
                // Null, empty or whitespace language falls back to the configured default culture,
                // so the updater always receives a value.
                if (string.IsNullOrWhiteSpace(lang))
                {
                    lang = SystemConfig.Instance.DefaultCulture;
                }
                //拼接参数
                UpgradeConfig.Instance.HostApp = GetAppCurrentVersion();//主界面固件版本
                UpgradeConfig.Instance.Language = lang;
                // Serialized only after ChannelModuleInfos, HostApp and Language are filled, so
                // the argument string reflects this run's values.
                var param = UpgradeConfig.Instance.ToString();
                StartUpgrade(PathConfig.Instance.UserUpgradePackage, param);//升级包路径
            });
        }

        /// <summary>
        /// 获取App固件版本(主系统当前版本)
        /// </summary>
        /// <returns></returns>
        private string GetAppCurrentVersion()
        {
            // Returned unchanged when the request yields no reply, so the updater receives this
            // placeholder as the host version.
            string AppVersion = "------";
            NngProductAbout m_NngProductAbout = new NngProductAbout();
            NngCommMsg replyMsg = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo, new object(), SerializeType.Json);
            if (replyMsg != null)
            {
                m_NngProductAbout = replyMsg.GetNngModel<NngProductAbout>();
                AppVersion = m_NngProductAbout.ProductFirmwareVersion;
            }
            return AppVersion;
        }

        /// <summary>
        /// 获取模块的版本信息
        /// </summary>
        /// <returns></returns>
        private void SetModuleUpgradeInfo()
        {
            //查询模块信息
            var replyMsg = NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleVersions, new object(), SerializeType.Json);//取所有模块信息
            NngModuleVsersions nngModuleVsersions = replyMsg.GetNngModel<NngModuleVsersions>();
            // Returning here skips the Clear below. ChannelModuleInfos then keeps whatever entries
            // an earlier upgrade run left in the singleton, and those are what get serialized.
            if (nngModuleVsersions == null || !nngModuleVsersions.IsOK)
            {
                return;
            }
            UpgradeConfig.Instance.ChannelModuleInfos.Clear();
            // Each non-null module maps Name, Version, PortName and SN onto a ChannelModuleInfo.
            // Null entries are skipped, and a null or empty Modules list leaves the collection
            // empty.
            if (nngModuleVsersions != null && nngModuleVsersions.Modules?.Count > 0)
            {
                foreach (var item in nngModuleVsersions.Modules)
                {
                    if (item != null)
                    {
                        UpgradeConfig.Instance.ChannelModuleInfos.Add(new ChannelModuleInfo
                        {
                            ChannelName = item.Name,
                            ChannelVersion = item.Version,
                            COM = item.PortName,
                            SN = item.SN
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 启动升级程序
        /// </summary>
        /// <param name="UpgradeExePath"></param>
        /// <param name="parameter"></param>
        private void StartUpgrade(string UpgradeExePath, string parameter)
        {
            try
            {
                System.GC.Collect();//垃圾回收，释放资源
                Process process = new Process();
                // UseShellExecute must be false for RedirectStandardOutput to be allowed.
                // CreateNoWindow keeps a console window from appearing for the child.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = UpgradeExePath + _upgradeExeName;//Upgrade.exe文件路径
                process.StartInfo.Arguments = parameter;//传参数
                // The working directory is the package directory itself, not the updater's
                // subfolder, so relative paths inside the updater resolve against the package
                // root.
                process.StartInfo.WorkingDirectory = UpgradeExePath;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                bool isStart = process.Start();
                if (!isStart)
                {
                    Selbera.Log.LogHelper.Warn("StartUpgrade Fail");
                }
                // Starts asynchronous line reading of the redirected output on a background
                // thread, so the child is not stalled by a full output pipe.
                process.BeginOutputReadLine();//开始异步读取

                Selbera.Log.LogHelper.Info("FileName =" + process.StartInfo.FileName);
                Selbera.Log.LogHelper.Info("Arguments =" + process.StartInfo.Arguments);
            }
            catch (Exception ex)
            {
                Selbera.Log.LogHelper.Info("Exception =" + ex.ToString());
                // Any exception thrown while starting the process, such as a missing executable,
                // is reported on the UI thread through Dispatcher.Invoke, because this method runs
                // inside Task.Run. Cancel is then called from the same UI-thread block.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PrinoToMessageDialog.ShowDialogError(this, ex.Message);
                    Cancel();
                });
            }
            // Logged on both the success and the exception paths, since it sits after the
            // try/catch.
            Selbera.Log.LogHelper.Info("StartUpgrade end ");
        }

        /// <summary>
        /// 托盘插入事件
        /// </summary>
        private void Entity_BatteryInstered()
        {
            // Raised by Entity's battery-inserted event and shows the system running information
            // entry.
            IsShowSystemRunningInfo = true;
        }

        /// <summary>
        /// 托盘拔出事件
        /// </summary>
        private void Entity_BatteryRemoved()
        {
            // Counterpart of the insert handler: hides the entry when Entity reports the battery
            // removed.
            IsShowSystemRunningInfo = false;
        }


        /// <summary>
        /// 打开开机项管理界面
        /// </summary>
        /// <param name="obj"></param>
        private void BootEntryManager(object obj)
        {
            // A fresh view model is created on each click, so no dialog state carries over between
            // openings. The window is resolved by its string key.
            var boot = new BootEntryManagerViewModel();
            _uiVisualizer.ShowDialog("BootEntryManagerWindow", boot);
        }


        /// <summary>
        /// 打开系统日志界面
        /// </summary>
        /// <param name="obj"></param>
        private void OpenSystemLogs(object obj)
        {
            var syslog = new SystemLogViewModel();
            _uiVisualizer.ShowDialog("SystemLogWindow", syslog);
        }

        /// <summary>
        /// 打开Collapse日志界面
        /// </summary>
        /// <param name="obj"></param>
        private void OpenCollapseLog(object obj)
        {
            var collapslog = new CollapseLogViewModel();
            _uiVisualizer.ShowDialog("CollapseLogWindow", collapslog);
        }

        /// <summary>
        /// 诊断信息界面
        /// </summary>
        /// <param name="obj"></param>
        private void CheckDiagnosticData(object obj)
        {
            var diagnostic = new DiagnosticInfoViewModel();
            _uiVisualizer.ShowDialog("DiagnosticInfoWindow", diagnostic);
        }

        /// <summary>
        /// 压力记录界面
        /// </summary>
        private void OverpressureRecord()
        {
            // Like the other dialog commands, this opens modally through _uiVisualizer with a new
            // view model each time.
            var record = new OverpressureRecordViewModel();
            _uiVisualizer.ShowDialog("OverpressureRecordWindow", record);
        }

        /// <summary>
        /// 系统运行信息
        /// </summary>
        private void SystemRunningInfo()
        {
            var systemRunningInfo = new SystemRunningInformationViewModel();
            _uiVisualizer.ShowDialog("SystemRunningInformationWindow", systemRunningInfo);
        }

        /// <summary>
        /// Reachable only through DebugCommand, whose button the view shows or hides according to
        /// IsMFC.
        /// </summary>
        private void Debug()
        {
            var debug = new DebugViewModel();
            _uiVisualizer.ShowDialog("DebugWindow", debug);
        }
        #endregion
    }
}
