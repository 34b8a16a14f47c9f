/*
 * Backs a log-maintenance window that lists the UI log files on disk in six per-level lists and
 * lets the operator view, select, delete or export them and change the logging threshold.
 * Construction reads the log folder once, sorts each *.log file into a list by a name pattern, and
 * ticks the tab that matches the lowest level of the first NLog rule. The shared path field, set
 * during that load, is the folder that viewing, deleting and copying all resolve names against. An
 * operation-mode flag decides whether clicking an entry opens its content or toggles its
 * selection. Delete and export work on the checked entries of all six lists and leave operation
 * mode when they finish.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Utils;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.MasterStyle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selbera.Log;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("SystemLogViewModel")]
    class SystemLogViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Log folder found by GetLogPath during LoadLogFiles. DeleteLog, CopyLog and ShowLog join
        /// entry names to it, so those methods rely on the load having run first.
        /// </summary>
        private  String path=String.Empty;
        #region 字段

        /// <summary>
        /// One collection per NLog level. Each holds MaintenanceInformation entries built from file
        /// name and last write time, and each is bound through the matching property below.
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _traceLogsList;
        public ObservableCollection<MaintenanceInformation> _errorLogsList;
        public ObservableCollection<MaintenanceInformation> _infoLogsList;
        public ObservableCollection<MaintenanceInformation> _debugLogsList;
        public ObservableCollection<MaintenanceInformation> _warnLogsList;
        public ObservableCollection<MaintenanceInformation> _fatalLogsList;

        /// <summary>
        /// One flag per level tab. SetDefaultTab sets only the flag that matches CurrentLevel; the
        /// others keep their default of false.
        /// </summary>
        private bool _traceLogIsChecked;
        private bool _debugLogIsChecked;
        private bool _infoLogIsChecked;
        private bool _warnLogIsChecked;
        private bool _errorLogIsChecked;
        private bool _fatalLogIsChecked;

        /// <summary>
        /// Lowest level currently sent to the log file. It is read from the first logging rule at
        /// startup and replaced when the operator picks a new level.
        /// </summary>
        private LogLevel _currentLevel;


        /// <summary>
        /// Mirror Count == 0 of each list. They are recomputed after loading and after every
        /// delete, because they are plain fields and do not follow the collections on their own.
        /// </summary>
        private bool _isInfoLogsListEmpty;
        private bool _isWarnLogsListEmpty;
        private bool _isErrorLogsListEmpty;
        private bool _isFatalLogsListEmpty;
        private bool _isDebugLogsListEmpty;
        private bool _isTraceLogsListEmpty;
        /// <summary>
        /// 当前是否是操作模式
        /// </summary>
        private bool _isOperationModel;

        #endregion
        #region 命令

        /// <summary>
        /// ShowLogCommand receives the clicked entry as its parameter. The other commands ignore
        /// their argument.
        /// </summary>
        public IDelegateCommand ShowLogCommand { get; set; }
        public IDelegateCommand OperationModelChangeCommand { get; set; }
        public IDelegateCommand DeleteLogCommand { get; set; }
        public IDelegateCommand DownLoadCommand { get; set; }
        public IDelegateCommand ModifyLogOuatputLeverCommand { get; set; }
        public IDelegateCommand AddLogCommand { get; set; }

        #endregion

        #region 属性
        public ObservableCollection<MaintenanceInformation> TraceLogsList
        {
            get
            {
                return _traceLogsList;
            }
            set
            {
                SetPropertyValue(ref _traceLogsList, value);
            }
        }
        public ObservableCollection<MaintenanceInformation> ErrorLogsList
        {
            get
            {
                return _errorLogsList;
            }
            set
            {
                SetPropertyValue(ref _errorLogsList, value);
            }
        }
        public ObservableCollection<MaintenanceInformation> InfoLogsList
        {
            get
            {
                return _infoLogsList;
            }
            set
            {
                SetPropertyValue(ref _infoLogsList, value);
            }
        }
        public ObservableCollection<MaintenanceInformation> DebugLogsList
        {
            get
            {
                return _debugLogsList;
            }
            set
            {
                SetPropertyValue(ref _debugLogsList, value);
            }
        }
        public ObservableCollection<MaintenanceInformation> WarnLogsList
        {
            get
            {
                return _warnLogsList;
            }
            set
            {
                SetPropertyValue(ref _warnLogsList, value);
            }
        }
        public ObservableCollection<MaintenanceInformation> FatalLogsList
        {
            get
            {
                return _fatalLogsList;
            }
            set
            {
                SetPropertyValue(ref _fatalLogsList, value);
            }
        }
        public bool TraceLogIsChecked
        {
            get
            {
                return _traceLogIsChecked;
            }
            set
            {
                SetPropertyValue(ref _traceLogIsChecked, value);
            }
        }
        public bool DebugLogIsChecked
        {
            get
            {
                return _debugLogIsChecked;
            }
            set
            {
                SetPropertyValue(ref _debugLogIsChecked, value);
            }
        }
        public bool InfoLogIsChecked
        {
            get
            {
                return _infoLogIsChecked;
            }
            set
            {
                SetPropertyValue(ref _infoLogIsChecked, value);
            }
        }
        public bool WarnLogIsChecked
        {
            get
            {
                return _warnLogIsChecked;
            }
            set
            {
                SetPropertyValue(ref _warnLogIsChecked, value);
            }
        }
        public bool ErrorLogIsChecked
        {
            get
            {
                return _errorLogIsChecked;
            }
            set
            {
                SetPropertyValue(ref _errorLogIsChecked, value);
            }
        }
        public bool FatalLogIsChecked
        {
            get
            {
                return _fatalLogIsChecked;
            }
            set
            {
                SetPropertyValue(ref _fatalLogIsChecked, value);
            }
        }
        public bool IsInfoLogsListEmpty { get => _isInfoLogsListEmpty; set => SetPropertyValue(ref _isInfoLogsListEmpty, value); }
        public bool IsWarnLogsListEmpty { get => _isWarnLogsListEmpty; set => SetPropertyValue(ref _isWarnLogsListEmpty, value); }
        public bool IsErrorLogsListEmpty { get => _isErrorLogsListEmpty; set => SetPropertyValue(ref _isErrorLogsListEmpty, value); }
        public bool IsFatalLogsListEmpty { get => _isFatalLogsListEmpty; set => SetPropertyValue(ref _isFatalLogsListEmpty, value); }
        public bool IsDebugLogsListEmpty { get => _isDebugLogsListEmpty; set => SetPropertyValue(ref _isDebugLogsListEmpty, value); }
        public bool IsTraceLogsListEmpty { get => _isTraceLogsListEmpty; set => SetPropertyValue(ref _isTraceLogsListEmpty, value); }
        /// <summary>
        /// 当前是否是操作模式
        /// </summary>
        public bool IsOperationModel { get => _isOperationModel; set => SetPropertyValue(ref _isOperationModel, value); }
        public LogLevel CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
            set
            {
                SetPropertyValue(ref _currentLevel, value);
            }
        }
        #endregion
        #region 构造函数

        /// <summary>
        /// Commands are wired first. LoadLogFiles then runs before SetDefaultTab, and the log
        /// folder must exist at that point or the constructor throws.
        /// </summary>
        public SystemLogViewModel()
        {
            ShowLogCommand = new DelegateCommand<MaintenanceInformation>(ShowLog);
            OperationModelChangeCommand = new DelegateCommand(OperationModelChange);
            DeleteLogCommand = new DelegateCommand(DeleteLog);
            DownLoadCommand = new DelegateCommand(DownLoadAsync);
            AddLogCommand = new DelegateCommand(AddLog);
            ModifyLogOuatputLeverCommand = new DelegateCommand(ModifyLogOuatputLeverAsync);


            LoadLogFiles();
            SetDefaultTab();
        }
        #endregion

        /// <summary>
        /// Rebuilds all six lists from the files in the log folder, assigns an icon per level, and
        /// refreshes the empty flags.
        /// </summary>
        private void LoadLogFiles()
        {
            path = GetLogPath();
            // New instances are assigned through the setters, so a repeated load starts from empty
            // lists and does not append to the old ones.
            TraceLogsList= new ObservableCollection<MaintenanceInformation>();
            DebugLogsList= new ObservableCollection<MaintenanceInformation>();
            InfoLogsList= new ObservableCollection<MaintenanceInformation>();
            WarnLogsList= new ObservableCollection<MaintenanceInformation>();
            ErrorLogsList= new ObservableCollection<MaintenanceInformation>();
            FatalLogsList= new ObservableCollection<MaintenanceInformation>();
            string[] files = Directory.GetFiles(path, "*.log");
            foreach (var item in files)
            {
                FileInfo fileInfo = new FileInfo(item);
                // The patterns are unanchored regular expressions, so a name matches if the
                // pattern occurs anywhere in it. The first branch that matches wins, which puts
                // each file into at most one list. A file that matches none of them is left out.
                if (Regex.IsMatch(fileInfo.Name,"Error*"))
                {
                    ErrorLogsList.Add(new MaintenanceInformation(fileInfo.Name,fileInfo.LastWriteTime));
                    // The loop re-stamps every entry already in the list after each add. The end
                    // result is that every entry carries its list's icon resource key.
                    foreach (var data in ErrorLogsList)
                    {
                      data.IconPath= "journal_error_iconDrawingImage";                       
                    }
                }
                else if (Regex.IsMatch(fileInfo.Name, "Info*"))
                {
                    InfoLogsList.Add(new MaintenanceInformation(fileInfo.Name, fileInfo.LastWriteTime));
                    foreach (var data in InfoLogsList)
                    {
                        data.IconPath = "journal_information_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(fileInfo.Name, "Fatal*"))
                {
                    FatalLogsList.Add(new MaintenanceInformation(fileInfo.Name, fileInfo.LastWriteTime));
                    foreach (var data in FatalLogsList)
                    {
                        data.IconPath = "journal_deadly_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(fileInfo.Name, "Warn*"))
                {
                    WarnLogsList.Add(new MaintenanceInformation(fileInfo.Name, fileInfo.LastWriteTime));
                    foreach (var data in WarnLogsList)
                    {
                        data.IconPath = "journal_warning_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(fileInfo.Name, "Debug.*"))
                {
                    DebugLogsList.Add(new MaintenanceInformation(fileInfo.Name, fileInfo.LastWriteTime));
                    foreach (var data in DebugLogsList)
                    {
                       data.IconPath = "journal_debugging_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(fileInfo.Name, "Trace*"))
                {
                    TraceLogsList.Add(new MaintenanceInformation(fileInfo.Name, fileInfo.LastWriteTime));
                    foreach (var data in TraceLogsList)
                    {
                       data.IconPath = "journal_ordinary_iconDrawingImage";
                    }
                }
            }
            // The flags are set only after the loop, once every file has been sorted.
            IsInfoLogsListEmpty = InfoLogsList.Count == 0;
            IsErrorLogsListEmpty = ErrorLogsList.Count == 0;
            IsDebugLogsListEmpty = DebugLogsList.Count == 0;
            IsFatalLogsListEmpty = FatalLogsList.Count == 0;
            IsWarnLogsListEmpty = WarnLogsList.Count == 0;
            IsTraceLogsListEmpty = TraceLogsList.Count == 0;

        }
        /// <summary>
        /// The presence of TestLogs.txt one directory above the base directory selects the layout.
        /// With the marker present, the folder is the base directory plus ..\Logs/UI; without it,
        /// the base directory plus ..\..\..\Logs/UI. Path.Combine keeps the ".." segments in the
        /// string, and the file system resolves them later.
        /// </summary>
        private String GetLogPath()
        {
            string path = string.Empty;
            string testLogsFile= System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\", "TestLogs.txt");
            if (File.Exists(testLogsFile))
            {
                path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\", "Logs/UI");
            }
            else
            {
                path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\..\\..\\", "Logs/UI");
            }
            return path;
        }
        /// <summary>
        /// Picks the tab to open from the configured threshold. The levels of the first rule are
        /// ordered by Ordinal and the lowest is taken. For example, a rule covering Info, Warn,
        /// Error and Fatal gives Info, ordinal 2, so InfoLogIsChecked becomes true.
        /// </summary>
        public void SetDefaultTab()
        {
            var listRules = LogManager.Configuration.LoggingRules;
            if (listRules.Count > 0)
            {
                CurrentLevel = listRules[0].Levels.OrderBy(p => p.Ordinal).FirstOrDefault();
            }
            // NLog ordinals 0 to 5 are Trace through Fatal. Any other ordinal, such as Off at 6,
            // matches no case and leaves every tab unchecked.
            switch (CurrentLevel.Ordinal)
            {
                case 0:
                    TraceLogIsChecked = true;
                    break;
                case 1:
                    DebugLogIsChecked = true;
                    break;
                case 2:
                    InfoLogIsChecked = true;
                    break;
                case 3:
                    WarnLogIsChecked = true;
                    break;
                case 4:
                    ErrorLogIsChecked = true;
                    break;
                case 5:
                    FatalLogIsChecked = true;
                    break;
            }

        }

        /// <summary>
        /// Writes one fixed message at Trace, Debug, Info, Warn and Fatal through LogHelper. It
        /// does not reload the lists, so the new lines appear only in files that are already listed
        /// or after the next load.
        /// </summary>
        private void AddLog(object obj)
        {
            LogHelper.Trace("sadas");
            LogHelper.Debug("sadas");
            LogHelper.Info("sadas");
            LogHelper.Warn("sadas");
            LogHelper.Fatal("sadas");
        }
        /// <summary>
        /// Replaces each list with a new collection holding the same entries, so every property
        /// setter receives a new reference. It then recomputes the empty flags, which a deletion
        /// may have changed.
        /// </summary>
        private void UpdateLog()
        {
            InfoLogsList = new ObservableCollection<MaintenanceInformation>(InfoLogsList);
            ErrorLogsList = new ObservableCollection<MaintenanceInformation>(ErrorLogsList);
            TraceLogsList = new ObservableCollection<MaintenanceInformation>(TraceLogsList);
            DebugLogsList = new ObservableCollection<MaintenanceInformation>(DebugLogsList);
            WarnLogsList = new ObservableCollection<MaintenanceInformation>(WarnLogsList);
            FatalLogsList = new ObservableCollection<MaintenanceInformation>(FatalLogsList);            
            IsInfoLogsListEmpty = InfoLogsList.Count == 0;
            IsErrorLogsListEmpty = ErrorLogsList.Count == 0;
            IsDebugLogsListEmpty = DebugLogsList.Count == 0;
            IsFatalLogsListEmpty = FatalLogsList.Count == 0;
            IsWarnLogsListEmpty = WarnLogsList.Count == 0;
            IsTraceLogsListEmpty = TraceLogsList.Count == 0;
        }
        /// <summary>
        /// 删除日志
        /// </summary>
        private void DeleteLog(object obj)
        {
            DeleteLog(ErrorLogsList);
            DeleteLog(InfoLogsList);
            DeleteLog(TraceLogsList);
            DeleteLog(DebugLogsList);
            DeleteLog(WarnLogsList);
            DeleteLog(FatalLogsList);
            UpdateLog();
            IsOperationModel = false;
        }
        /// <summary>
        /// 集合删除
        /// </summary>
        public void DeleteLog(ObservableCollection<MaintenanceInformation> List)
        {
            if (List.Count > 0)
            {
                // ToList takes a snapshot of the checked entries first. Removing items from the
                // collection while a live Where query enumerates it would throw for a modified
                // collection.
                List<MaintenanceInformation> checkedLogs = List.Where(p => p.IsChecked == true).ToList();
                foreach (var item in checkedLogs)
                {
                    // The file is deleted before its entry is removed. If File.Delete throws, that
                    // entry and any later ones stay in the list and the exception leaves the
                    // method.
                    File.Delete(System.IO.Path.Combine(path,  item.Name));
                    List.Remove(item);
                }
            }
        }
        /// <summary>
        /// 操作模式改变
        /// </summary>
        private void OperationModelChange(object obj)
        {
            // Toggles between viewing mode and selection mode. ShowLog reads this flag to decide
            // what a click does.
            IsOperationModel = !IsOperationModel;
        }
        /// <summary>
        /// 下载到U盘目录
        /// </summary>
        private async void DownLoadAsync(object obj)
        {
            // These are deferred queries. Count() below and the loop in CopyLog each re-run them
            // against the live IsChecked values.
            IEnumerable<MaintenanceInformation> selectData1 = InfoLogsList.Where(x => x.IsChecked == true);
            IEnumerable<MaintenanceInformation> selectData2 = ErrorLogsList.Where(x => x.IsChecked == true);
            IEnumerable<MaintenanceInformation> selectData3 = TraceLogsList.Where(x => x.IsChecked == true);
            IEnumerable<MaintenanceInformation> selectData4 = DebugLogsList.Where(x => x.IsChecked == true);
            IEnumerable<MaintenanceInformation> selectData5 = WarnLogsList.Where(x => x.IsChecked == true);
            IEnumerable<MaintenanceInformation> selectData6 = FatalLogsList.Where(x => x.IsChecked == true);

            // The warning is shown only when nothing is checked in any of the six lists. One
            // checked entry anywhere is enough to go on to the export.
            if ((selectData1 == null || selectData1.Count()==0)&&
                (selectData2 == null || selectData2.Count()==0)&&
                (selectData3 == null || selectData3.Count()==0)&&
                (selectData4 == null || selectData4.Count()==0)&&
                (selectData5 == null || selectData5.Count()==0)&&
                (selectData6 == null || selectData6.Count()==0))
            {
                await PrinoToMessageDialog.ShowDialogWarning(this, "请选中要导出的文件或者文件夹!"); 
            }
             else
            {
                string Path1 = "";
                // The repair check comes before the online check, so a drive that needs repair
                // stops the export even when it is present.
                if (SystemStatusManager.Instance.UDiskIsNeedRepair)
                {
                    await PrinoToMessageDialog.ShowDialogInfo(this, "U盘需要修复", "", 0, default(MessageDialogButton), null, UserConfig.Instance.IsEnablePromptTone);
                    return;
                }
                if (SystemStatusManager.Instance.UDiskIsOnline)
                {
                    Path1 = SystemStatusManager.Instance.UDiskDrive;
                    // All six queries are exported in turn. The success dialog is shown only if
                    // none of the File.Copy calls throws.
                    CopyLog(selectData1, Path1);
                    CopyLog(selectData2, Path1);
                    CopyLog(selectData3, Path1);
                    CopyLog(selectData4, Path1);
                    CopyLog(selectData5, Path1);
                    CopyLog(selectData6, Path1);
                    await PrinoToMessageDialog.ShowDialogSucceed(this, "导出成功!", "", 0, default(MessageDialogButton), null, UserConfig.Instance.IsEnablePromptTone);
                    IsOperationModel = false;
                }
                else
                {
                   await PrinoToMessageDialog.ShowDialogError(this, "未插入U盘", "", 0, default(MessageDialogButton), null, UserConfig.Instance.IsEnablePromptTone);
                }
            }
        }

        /// <summary>
        /// Copies each file in logs from the log folder to the root of the USB drive under the same
        /// name, overwriting any existing copy, and unchecks the entry.
        /// </summary>
        public void CopyLog(IEnumerable<MaintenanceInformation> logs,String Path1)
        {
            foreach (var data in logs)
            {
                // The destination is rebuilt from UDiskDrive for each file, so the value passed in
                // Path1 is overwritten and not used.
                Path1 = System.IO.Path.Combine(SystemStatusManager.Instance.UDiskDrive, data.Name);
                File.Copy(System.IO.Path.Combine(path, data.Name), Path1,true);
                // Unchecking changes only a property of the entry, not the collection, so the
                // Where query being enumerated keeps running and simply skips this entry.
                data.IsChecked = false;
            }
        }
        /// <summary>
        /// 显示日志的内容
        /// </summary>
        private void ShowLog(MaintenanceInformation obj)
        {
            if (!IsOperationModel)
            {
                LogContentViewModel viewModel = new LogContentViewModel(System.IO.Path.Combine(path,  obj.Name));
                _uiVisualizer.ShowDialog("LogContentWindow", viewModel);
            }
            else
            {
                obj.IsChecked = !obj.IsChecked;
            }
        }
        /// <summary>
        /// Lets the operator pick a new threshold and rewrites the NLog configuration so that one
        /// rule covers every logger from that level up to Fatal.
        /// </summary>
        async void ModifyLogOuatputLeverAsync(object obj)
        {
            // Keeps ordinals 0 to 5, Trace through Fatal, so Off cannot be chosen.
            var logLevels = LogLevel.AllLevels.Where(p => p.Ordinal < 6).ToList();
            var vm = new SelectItemDialogViewModel<LogLevel>(logLevels, CurrentLevel, "日志级别");
            object levelObj = await this.ShowMaterialDialog(vm);
            // Only a true result from the dialog applies the choice. Cancelling or closing leaves
            // the configuration unchanged.
            if (levelObj is bool success && success)
            {
                var level = vm.Result;

                // The rules are copied into a separate list first, because removing items from
                // LoggingRules while enumerating it directly would throw.
                var listRules = new List<NLog.Config.LoggingRule>(LogManager.Configuration.LoggingRules);

                foreach (var item in listRules)
                {
                    LogManager.Configuration.LoggingRules.Remove(item);
                };

                // For example, choosing Warn gives one rule from Warn to Fatal for the
                // "fileLogByArchiveFileSize" target on all loggers ("*"). Trace, Debug and Info
                // then stop being written there.
                LogManager.Configuration.AddRule(level, LogLevel.Fatal, "fileLogByArchiveFileSize", "*");

                // Applies the new rules to loggers that were already created. Without this call,
                // those loggers would keep their old levels.
                LogManager.ReconfigExistingLoggers();
                CurrentLevel = level;
                await PrinoToMessageDialog.ShowDialogInfo(this, $"已将输出级别调整为{CurrentLevel}");
            }
        }
    }
}
