/*
 * A WPF window that updates a set of components and then restarts the software it updates. The
 * window's data context is a DialogHelper that holds three commands, which run the steps in order:
 * StartUpdate, then ConfirmUpdateResult, or Cancel at any point. StartUpdate ends the running main
 * program and then runs each item's Updater on a background thread. The updaters report progress
 * back through two delegates, which marshal text and percentages onto the UI thread.
 * ConfirmUpdateResult then launches either the reboot file or the main program, and exits the
 * process.
 */
using CommunityToolkit.Mvvm.Input;
using ZALVOTRA.Updater.Update;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Obdalio.Log;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : PrinoTo.Framework.MaterialDesignDialogHostWindow
    {
        private const string _updateSuccessStr = "√";
        private const string _updateFailStr = "×";
        private const string _eshellPath = @"C:\Windows\sysnative\eshell.exe";
        private const string _eshellPathWorkDir = @"C:\Windows\System32";
        private const int _retryCountMin = 3;
        private const int _retryCountMax = 5;

        private const int _waitTime500MSecond = 500;
        private const int _waitTime1000MSecond = 1000;
        private const int _minBatteryValue = 20;

        Regex _newStartUpPathCheck = new Regex(@"^[A-z]:\\acaledata\\StartUp\\StartUpConfig.json");

        private DialogHelper _dialogHelper;

        private UpdateSimpleInfoDelegate updateInfo;
        private UpdateProgressDelegate updateProgress;
        /// <summary>
        /// A named, auto-reset, initially unsignaled event. Any process that opens the same name
        /// can wait on it to learn that this window exists.
        /// </summary>
        public EventWaitHandle WatchUpdataStarted = new EventWaitHandle(false, EventResetMode.AutoReset, "ZALVOTRA_UPDATA_START");

        public MainWindow()
        {
            InitializeComponent();
            InitPage();
            // These delegates are handed to every Updater.Execute call, so that background update
            // work can push a status message and a percentage to the bound UI.
            updateInfo = new UpdateSimpleInfoDelegate(UpdateProgressMessage);
            updateProgress = new UpdateProgressDelegate(GetExtractPercent);
            // The event is set only after InitializeComponent and InitPage, so a released waiter
            // sees a fully built window. Because it is auto-reset, exactly one waiter is released.
            WatchUpdataStarted.Set();
        }


        private void InitPage()
        {
            // UpgradeInfos is a new collection, but it holds the same UpdateItem objects as the
            // config's updateItems. A NewVersion set through the config in
            // ComboBox_SelectionChanged therefore shows up in the items that StartUpdate iterates.
            _dialogHelper = new DialogHelper(this)
            {
                ConfirmUpdateResultCommand = new RelayCommand(ConfirmUpdateResult),
                StartUpdateCommand = new RelayCommand(StartUpdate),
                CancelCommand = new RelayCommand(Cancel),
                UpgradeInfos = new System.Collections.ObjectModel.ObservableCollection<UpdateItem>(UpgradeFirmwareConfig.Instance.updateItems),
            };

            DataContext = _dialogHelper;
        }

        private void Cancel()
        {
            this.Close();
            // Shutdown ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// step3. 启动重启程序或业务程序，然后关闭本程序。
        /// </summary>
        private async void ConfirmUpdateResult()
        {
            bool res = false;
            // The launch runs on the thread pool. res stays false if Start throws or returns
            // false, and the finally block logs a warning in either case.
            await Task.Run(() =>
            {
                Process process = new Process();
                try
                {
                    // With RestartDevice set, the reboot file is opened through the shell.
                    // Otherwise the main program is started directly, with no window, and its
                    // working directory set to the deploy root.
                    if (UpgradeFirmwareConfig.Instance.RestartDevice)    //业务代码需要重启操作系统
                    {
                        string rebootFile = Path.Combine(UpgradeFirmwareConfig.Instance.DeployRootPath, UpgradeFirmwareConfig.Instance.RebootFileName);
                        process.StartInfo.FileName = rebootFile;
                        process.StartInfo.UseShellExecute = true;

                        res = process.Start();
                    }
                    else  //业务代码不需要重启操作系统，升级完成之后直接重启业务代码
                    {
                        //启动业务程序
                        string mainProgramFile = Path.Combine(UpgradeFirmwareConfig.Instance.DeployRootPath, UpgradeFirmwareConfig.Instance.MainProgramFileName);
                        process.StartInfo.FileName = mainProgramFile;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.CreateNoWindow = true;    //进程不创建窗口
                        process.StartInfo.WorkingDirectory = UpgradeFirmwareConfig.Instance.DeployRootPath;
                        res = process.Start();
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Run program failed,Please start the program manually！ " + ex.ToString(), "Info");
                }
                finally
                {
                    if (!res)
                    {
                        LogHelper.Warn(" main program start failed!!!");
                    }
                }
            });

            // This is reached whatever the launch outcome was, so the updater always exits after
            // confirmation.
            CloseProgram();
        }


        /// <summary>
        /// step2. 更新文件（更新前先结束当前业务程序，然后依次更新各组件）
        /// </summary>
        private async void StartUpdate()
        {
            _dialogHelper.IsStartUpdate = true;
            LogHelper.Info("ready to kill main");
            try
            {
                // A plain kill is tried first, and the notification-based kill runs only if that
                // returns false. Any exception is only logged, and the update proceeds anyway.
                bool killRes = ShutdownTool.ShutdownToolHelper.KillLoadingProgram();
                if (!killRes)
                {
                    bool killLoadRes = ShutdownTool.ShutdownToolHelper.KillLoadingProgramWithNotify();// 使用消息通知的方式结束程序
                    if (killLoadRes) LogHelper.Info("already kill main with Notify");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn("kill main program failed!!!" + ex.ToString());
            }


            // The key must exist in the application resources.
            UpdateProgressMessage(Application.Current.Resources["LoadingUpgrade"].ToString());
            await Task.Run(() =>
            {
                // A fixed five-second pause on the worker thread separates the kill attempt from
                // the first updater.
                Thread.Sleep(5000);

                // Items run one at a time, in collection order. A failed item does not stop the
                // later ones; each keeps its own result.
                foreach (var item in _dialogHelper.UpgradeInfos)
                {
                    item.IsUpdateSuccessed = item.Updater.Execute(updateInfo, updateProgress);
                }
            });

            // This code runs after the await, back on the UI thread. On success, OldVersion takes
            // NewVersion so the list shows the installed version.
            foreach (var item in _dialogHelper.UpgradeInfos)
            {
                item.Finished = true;
                if (item.IsUpdateSuccessed)
                {
                    item.OldVersion = item.NewVersion;
                    item.UpdateResult = _updateSuccessStr;
                }
                else
                {
                    item.UpdateResult = _updateFailStr;
                }
            }

            _dialogHelper.IsComplete = true;
            _dialogHelper.IsStartUpdate = false;
        }

        /// <summary>
        /// 界面提示升级的组件及进度
        /// </summary>
        /// <param name="message"></param>
        private void UpdateProgressMessage(string message)
        {
            // Invoke is synchronous, so the calling worker thread waits until the bound property
            // is set.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _dialogHelper.ProgressMessage = message;
            });
        }

        private double GetExtractPercent(double allLength, double readLength)
        {
            // For example, 512 of 2048 gives 25, and 1 of 3 gives 33.33 after rounding. If
            // allLength is 0, the double division yields Infinity, or NaN when readLength is also
            // 0.
            double percent = readLength / allLength * 100.0;
            percent = Math.Round(percent, 2);
            Application.Current.Dispatcher.Invoke(() =>
            {
                _dialogHelper.ProgressPercent = percent;
            });

            return percent;
        }

        /// <summary>
        /// 关闭程序
        /// </summary>
        private void CloseProgram()
        {
            this.Close();
            // Exit ends the process with code 0 straight away, even if other threads are still
            // running.
            Environment.Exit(0);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The ComboBox Tag selects the config item by Name. A missing item, or a null or empty
            // selection, leaves NewVersion unchanged.
            if (e.Source is ComboBox)
            {
                ComboBox cmb = e.Source as ComboBox;
                var updateItem = UpgradeFirmwareConfig.Instance.updateItems.FirstOrDefault(o => o.Name == cmb.Tag.ToString());
                if(updateItem != null)
                {
                    if(!string.IsNullOrEmpty(cmb.SelectedItem?.ToString()))
                    {
                        updateItem.NewVersion = cmb.SelectedItem.ToString();
                    }
                }
            }
        }
    }
}
