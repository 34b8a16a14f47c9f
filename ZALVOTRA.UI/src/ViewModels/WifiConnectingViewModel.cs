/*
 * Drives a modal dialog that joins a Wi-Fi access point through NngClient requests and closes with
 * a bool result. The constructor starts a background task at once. That task drops any current
 * connection, sends ConnectPoint, then polls about once a second until NngModelDefine reports a
 * connection, the user cancels, or 20 seconds pass. CloseCurrentDialog only signals cancelEvetn,
 * and the task does the cleanup and closing. A true result with IsCancel set means the user
 * cancelled rather than connected.
 */
using PrinoTo.Framework.MVVM;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.MasterLocalization;
using PrinoTo.Models;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using MaterialDesignThemes.Wpf;
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using NngInteractiveFramework;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;

namespace ZALVOTRA.ViewModels
{
    public class WifiConnectingViewModel : MaterialDialogViewModelBase
    {
        private string _WifiName;

        public IDelegateCommand CloseCurrentDialogCommand { get; private set; }

        public override string ViewKey => "WifiConnectingDialog";




        public string WifiName
        {
            get { return _WifiName; }
            set { SetPropertyValue(ref _WifiName, value, () => WifiName); }
        }

        /// <summary>
        /// Set by the background task just before it closes the dialog with true on cancel; the
        /// caller reads it after the dialog returns to tell a cancel from a real connection.
        /// </summary>
        public bool IsCancel = false;
        /// <summary>
        /// Auto-reset, so a Set that arrives before the polling loop starts is held until the first
        /// WaitOne consumes it.
        /// </summary>
        AutoResetEvent cancelEvetn = new AutoResetEvent(false);

        public WifiConnectingViewModel(MyAccessPoint point,bool overwrite = false)
        {

            WifiName = point.WifiName;

            this.CloseCurrentDialogCommand = new DelegateCommand(CloseCurrentDialog);

            // Runs on the thread pool so the blocking requests and sleeps do not freeze the
            // dialog; each branch ends by closing the dialog through the UI dispatcher.
            Task.Run(() =>
            {
                try
                {
                    //断开已连接的网络连接
                    Thread.Sleep(2000);
                    // The current network is disconnected by its stored name only when the device
                    // reports both a WLAN interface and an active connection.
                    if (!string.IsNullOrEmpty(NngModelDefine.Entity?.NngWifiEntity?.WlanInterfaceGuid) && NngModelDefine.Entity?.NngWifiEntity?.WiFiIsConnected == true)
                    {
                        var paraDis = new NngSetUpParameters();
                        paraDis.Parameters.Add("Name", NngModelDefine.Entity?.NngWifiEntity.WifiName);
                        var disResult = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, paraDis).GetNngModel<NngReplyMsg>();
                    }

                    var para = new NngSetUpParameters();
                    para.Parameters.Add("Name", point.WifiName);
                    para.Parameters.Add("Password", point.Password);
                    // An OK reply does not end the dialog; success is confirmed below by polling
                    // the shared NngWifiEntity state.
                    var result = NngClient.Entity.ReqSendAndyRecv(MethodName.ConnectPoint, para).GetNngModel<NngReplyMsg>();
                    var isSuccess = result.IsOK;
                    if (isSuccess)
                    {

                        var beginTick = Environment.TickCount;
                        while (true)
                        {
                            // Each pass blocks up to 1000 ms on the cancel event, so state is
                            // checked about once a second and a cancel is noticed within that
                            // time.
                            if (cancelEvetn.WaitOne(1000, true))
                            {
                                //忽略期间的任何错误
                                var re = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, para).GetNngModel<NngReplyMsg>();
                                // Cancel undoes the attempt by disconnecting and deleting the
                                // profile, then closes with true; IsCancel is set before the close
                                // so the caller sees it.
                                var re2 = NngClient.Entity.ReqSendAndyRecv(MethodName.DeleteProfilePoint, para).GetNngModel<NngReplyMsg>();
                                IsCancel = true;
                                Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, true); }));
                                return;
                            }
                            // Time is counted from after ConnectPoint returned; e.g. beginTick
                            // 5000 and TickCount 25001 give 20001 > 20000, so after about twenty
                            // one-second waits the attempt is undone and the dialog closes with
                            // false.
                            if (Environment.TickCount - beginTick > 20000)
                            {
                                //忽略期间的任何错误
                                var re = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, para).GetNngModel<NngReplyMsg>();
                                var re2 = NngClient.Entity.ReqSendAndyRecv(MethodName.DeleteProfilePoint, para).GetNngModel<NngReplyMsg>();
                                Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, false); }));
                                return;
                            }
                            // Any reported connection counts here, without comparing names, which
                            // is why the list view re-checks the connected name afterwards.
                            if (!string.IsNullOrEmpty(NngModelDefine.Entity?.NngWifiEntity?.WlanInterfaceGuid) && NngModelDefine.Entity?.NngWifiEntity?.WiFiIsConnected == true)
                            {

                                Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, true); }));
                                return;
                            }
                        }
                    }
                    //忽略期间的任何错误
                    var re3 = NngClient.Entity.ReqSendAndyRecv(MethodName.DisConnectPoint, para).GetNngModel<NngReplyMsg>();
                    Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, false); }));
                }
                catch (Exception)
                {
                    // Any exception from the requests or reply parsing still closes the dialog
                    // with false, so the awaiting caller gets a result.
                    Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, false); }));
                }
            });
        }

        public override void OnOpenning(object sender, DialogOpenedEventArgs eventArgs)
        {
            base.OnOpenning(sender, eventArgs);
        }
        /// <summary>
        /// Single blocking attempt: raises the receive timeout to 30000 ms for ConnectPoint,
        /// restores -1 afterwards, and closes the dialog with the reply's IsOK.
        /// </summary>
        private void Connect(MyAccessPoint obj,bool overwrite = false)
        {
            var para = new NngSetUpParameters();
            para.Parameters.Add("Name", obj.WifiName);
            para.Parameters.Add("Password", obj.Password);
            NngClient.Entity.SetReqReceiveOutTime(30000);
            var result = NngClient.Entity.ReqSendAndyRecv(MethodName.ConnectPoint, para).GetNngModel<NngReplyMsg>();
            NngClient.Entity.SetReqReceiveOutTime(-1);
            var isSuccess = result.IsOK;
            if (isSuccess)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, true); }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => { DialogHost.CloseDialog(DialogIdentifier, false); }));
            }
        }
        /// <summary>
        /// Only signals the background loop; the dialog stays open until the task has disconnected,
        /// deleted the profile and closed it.
        /// </summary>
        public void CloseCurrentDialog()
        {
            cancelEvetn.Set();
        }
    }
}
