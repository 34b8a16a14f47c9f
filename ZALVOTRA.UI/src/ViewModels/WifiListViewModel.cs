/*
 * Lists nearby Wi-Fi access points and lets the user disconnect, forget or join one, talking to
 * the device through NngClient requests. Refresh scans and fetches on a worker thread, then swaps
 * in a new AccessPointList on the dispatcher, while IsProgressBarRunning and IsNoWifi drive the
 * view. ItemClick picks a branch from the point's state: connected, saved profile, password
 * needed, or open. Joining goes through ConnectWifi, which shows WifiConnectingViewModel, then
 * re-reads the list to confirm the connected name. On a match the window closes with true;
 * otherwise failure is reported and the point is disconnected.
 */
using PrinoTo.Framework;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using MaterialDesignThemes.Wpf;
using Nng;
using NngInteractiveFramework;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("WifiListViewModel")]
    public class WifiListViewModel : ZALVOTRA.MasterStyle.WindowViewModelBase
    {
        public static object Lock= new object();
        private ObservableCollection<MyAccessPoint> _AccessPointList;


        private bool _IsNoWifi;

        private const int _retryCount = 3;
        /// <summary>
        /// Pause in milliseconds after the list is fetched and before it is shown, so the progress
        /// bar stays up at least this long after the fetch.
        /// </summary>
        private const int _updateInterval = 1500;

        /// <summary>
        /// Gets or sets the item click command.
        /// </summary>
        /// <value>The item click command.</value>
        public IDelegateCommand ItemClickCommand { get; private set; }

        /// <summary>
        /// 刷新WLAN
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 列表数据Sources
        /// </summary>
        public ObservableCollection<MyAccessPoint> AccessPointList
        {
            get => _AccessPointList;
            set => SetPropertyValue(ref _AccessPointList, value, () => AccessPointList);
        }
        public bool IsNoWifi
        {
            get => _IsNoWifi;
            set => SetPropertyValue(ref _IsNoWifi, value, () => IsNoWifi);
        }

        private bool _IsProgressBarRunning;
        public bool IsProgressBarRunning
        {
            get => _IsProgressBarRunning;
            set => SetPropertyValue(ref _IsProgressBarRunning, value, () => IsProgressBarRunning);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public WifiListViewModel()
        {
            // Commands are wired before Refresh, so the first scan starts as soon as the view
            // model is built.
            this.ItemClickCommand = new DelegateCommand<MyAccessPoint>(ItemClick);
            RefreshCommand = new DelegateCommand(Refresh);
            Refresh();
        }

        /// <summary>
        /// Returns at once; UpdateWifiList runs on the thread pool, and whichever run finishes last
        /// sets the list.
        /// </summary>
        private  void Refresh()
        {
            Task.Run(() =>
            {
                UpdateWifiList();
            });
        }

        /// <summary>
        /// 更新UI显示Wifi列表
        /// </summary>
        private void UpdateWifiList()
        {
            // This runs off the UI thread, so bound properties change only through the dispatcher;
            // the list is created if null so the view has a collection while scanning.
            DispatcherInvoke(() =>
            {
                IsNoWifi = false;
                IsProgressBarRunning = true;
                if (AccessPointList == null)
                {
                    AccessPointList = new ObservableCollection<MyAccessPoint>();
                }
            });
            //更新WIFi状态列表
            var Msgs = NngClient.Entity.ReqSendAndyRecv(MethodName.ScanWlanPoints);
            var tmpList = GetAllAccessPoints();
            Thread.Sleep(_updateInterval);
            DispatcherInvoke(() =>
            {
                // The whole collection is replaced rather than edited, so the view rebinds to the
                // fresh list; a null or empty result sets IsNoWifi to show the empty state.
                AccessPointList = tmpList;
                if (AccessPointList == null || AccessPointList.Count == 0)
                {
                    IsNoWifi = true;
                }
                else
                {
                    IsNoWifi = false;
                }
                // 隐藏 进度条
                IsProgressBarRunning = false;
            });
        }

        private ObservableCollection<MyAccessPoint> GetAllAccessPoints()
        {
            List<MyAccessPoint> pointList = new List<MyAccessPoint>();
            // GetWlanPoints gets a 15000 ms receive timeout, and -1 is restored right after the
            // call for later requests.
            NngClient.Entity.SetReqReceiveOutTime(15000);
            var GetWifiInfoReceiveMsg = NngClient.Entity.ReqSendAndyRecv(MethodName.GetWlanPoints);
            NngClient.Entity.SetReqReceiveOutTime(-1);
            var pointMsgs = GetWifiInfoReceiveMsg.GetNngModel<NngWlanPoints>();

            foreach (var point in pointMsgs.WlanPoints)
            {
                // Each device point becomes a MyAccessPoint with signal strength, connecting flag,
                // name, profile flag and password flag in that order; those flags choose the
                // ItemClick branch.
                pointList.Add(new MyAccessPoint(point.SignalStrength, point.IsConnecting, point.WIFIName, point.HasProfile, point.IsPasswordRequired));
            }
            return new ObservableCollection<MyAccessPoint>(pointList);
        }
        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="obj"></param>
        private async void ItemClick(MyAccessPoint obj)
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            ///已连接无线网络
            if (obj.IsConnecting)
            {
                // A connected point only offers disconnect: on confirm, DisConnectPoint is sent by
                // name and the list refreshed; the method returns either way.
                QuestionDialog dialog = new QuestionDialog(obj.WifiName, string.Format(language["DisHotSpot"].ToString(), obj.WifiName));
                if ((bool)dialog.ShowDialog())
                {
                    var paraDis = new NngSetUpParameters();
                    paraDis.Parameters.Add("Name", obj.WifiName);
                    var disResult = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, paraDis).GetNngModel<NngReplyMsg>();

                    Refresh();
                }
                return;
            }

            //已有配置文件

            if (obj.HasProfile)
            {
                // Cancel in column 0 is the default and does nothing; Delete returns No and
                // Connect returns Yes.
                var profileButtons = new List<MessageDialogButtonInfo>()
                {
                    new MessageDialogButtonInfo()
                    {
                        GridColum = 0,
                        Content = language["Cancel"].ToString(),
                        Result = MessageBoxResult.Cancel,
                        IsDefault = true
                    },
                    new MessageDialogButtonInfo()
                    {
                        GridColum = 1,
                        Content = language["Delete"].ToString(),
                        Result = MessageBoxResult.No
                    },
                    new MessageDialogButtonInfo()
                    {
                        GridColum = 2,
                        Content = language["Connect"].ToString(),
                        Result = MessageBoxResult.Yes
                    }
                };

                var btndialogresult = await PrinoToMessageDialog.ShowDialogCustom(this, string.Empty, obj.WifiName, 0, "indication_inquiry_iconDrawingImage", MessageDialogButton.Three_Button, profileButtons);
                // No deletes the saved profile with DeleteProfilePoint and refreshes; Yes connects
                // with the stored profile without asking for a password.
                if ((MessageBoxResult)btndialogresult == MessageBoxResult.No)
                {
                    // 删除配置
                    var para = new NngSetUpParameters();
                    para.Parameters.Add("Name", obj.WifiName);
                    var result = NngClient.Entity.ReqSendAndyRecv(MethodName.DeleteProfilePoint, para).GetNngModel<NngReplyMsg>();
                    Refresh();
                }
                else if ((MessageBoxResult)btndialogresult == MessageBoxResult.Yes)
                {
                    ConnectWifi(obj);
                }
                ///无配置文件，但需要输入密码
            }
            else
            {
                if (obj.IsPasswordRequired)
                {
                    var textKeyBoardWindow = new PrinoToKeyBoard(obj.WifiName,
                           string.Empty, 64, true, true, false, KeyboardMemoryType.Private, null);

                    var keyResult = textKeyBoardWindow.ShowDialog();
                    // Continues only when the keyboard dialog returned true and text was entered;
                    // cancel or empty input ends the click.
                    if (keyResult != null && keyResult == true && !string.IsNullOrEmpty(textKeyBoardWindow.Result))
                    {
                        // Passwords under 8 characters get a warning and no attempt: "abcdefg" (7)
                        // warns, "abcdefgh" (8) proceeds.
                        if (textKeyBoardWindow.Result.Length < 8)
                        {
                            var info = CombineMultiLanguage(new List<string>() { language["Password"].ToString(), string.Format(language["MBALXCharacters"].ToString(), 8) });
                            await PrinoToMessageDialog.ShowDialogWarning(this, info, "");
                        }
                        else
                        {
                            // Domain and Username are cleared before the typed password is stored
                            // on the point, which WifiConnectingViewModel sends with the name.
                            obj.Domain = string.Empty;
                            obj.Username = string.Empty;
                            obj.Password = textKeyBoardWindow.Result;
                            ConnectWifi(obj);
                        }
                    }
                }
                else
                {
                    // Open networks connect with no prompt.
                    ConnectWifi(obj);
                }
            }
        }

        /// <summary>
        /// async void, so ItemClick does not wait for it; between awaits the flow runs on the UI
        /// context.
        /// </summary>
        private async void ConnectWifi(MyAccessPoint obj)
        {
            if (obj == null) { return; }
            LanguageResource language = LanguageHelper.LanguageResource;
            ///已有配置文件
            bool isHasProfile = obj.HasProfile;

            // Creating the view model starts the connect attempt immediately, before the dialog is
            // shown.
            var connectingViewModel = new WifiConnectingViewModel(obj);
            var result = await ShowMaterialDialog(connectingViewModel);
            // True comes back both on a detected connection and on cancel, so IsCancel is checked
            // first; a cancel has already disconnected and deleted the profile.
            if (result is bool issucess && issucess==true)
            {
                if (connectingViewModel.IsCancel)
                {
                    return;
                }

                // The dialog accepts any connection, so the live list is read off the UI thread
                // and the connected point's name must equal obj.WifiName.
                var currentList = await Task.Run(() => GetAllAccessPoints());
                var connectWifi = currentList.FirstOrDefault(p => p.IsConnecting);
                if (connectWifi != null && connectWifi.WifiName == obj.WifiName)
                {
                    // On a match this window closes with true through the dispatcher queue.
                    DispatcherBeginInvoke(() =>
                    {
                        this.RaiseCloseRequest(true);
                    });
                    return;
                }
                // A different or missing connected network is reported as failure and the named
                // point is disconnected; the list is not refreshed on this path.
                await PrinoToMessageDialog.ShowDialogError(this, CombineMultiLanguage(new List<string>() { language["Connect"].ToString(), language["Failed"].ToString() }), language["Tip"].ToString(), 0, MessageDialogButton.Ok);
                var disResult = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, new NngSetUpParameters { Parameters = { ["Name"] = obj.WifiName } }).GetNngModel<NngReplyMsg>();
            }
            else
            {
                // False covers a rejected ConnectPoint, the 20-second timeout or an exception in
                // the connecting task.
                ConnectFail(obj);
            }
        }

        private async void ConnectFail(MyAccessPoint obj)
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            // The device may still have joined despite the false result, so the live list is
            // checked again and a name match closes the window with true as on success.
            var currentList = await Task.Run(() => GetAllAccessPoints());
            var connectWifi = currentList.FirstOrDefault(p => p.IsConnecting);
            if (connectWifi != null && connectWifi.WifiName == obj.WifiName)
            {
                DispatcherBeginInvoke(() =>
                {
                    this.RaiseCloseRequest(true);
                });
                return;
            }
            // Otherwise the error is shown, the point is disconnected by name and the list
            // refreshed to show the current state.
            await PrinoToMessageDialog.ShowDialogError(this, CombineMultiLanguage(new List<string>() { language["Connect"].ToString(), language["Failed"].ToString() }), language["Tip"].ToString(), 0, MessageDialogButton.Ok);
            var disResult = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, new NngSetUpParameters { Parameters = { ["Name"] = obj.WifiName } }).GetNngModel<NngReplyMsg>();

            Refresh();
        }

        private void CloseWithTrueResult()
        {
            this.RaiseCloseRequest(true);
        }
    }
}
