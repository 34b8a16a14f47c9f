/*
 * Backs the WLAN advanced setup window, which switches between DHCP and manual IP settings and
 * picks a radio broadcast mode. The constructor reads the DHCP flag from the shared
 * NngWifiEntity.Ethernet and loads manual addresses only when DHCP is off. The settingID is kept
 * and sent as the adapter name. Saving posts an NngSetEthernet request through the SetWLANEthernet
 * method on a worker thread, closes the window on success, and shows a warning otherwise. The
 * broadcast mode is chosen in a select-item dialog and saved to UserConfig, separately from the
 * network save.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Localization.Lib;
using PrinoTo.Models;
using PrinoTo.Windows.Mvvm;
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using static NngInteractiveFramework.NngModelDefine;
using ZALVOTRA.UI.Models.Networks;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Interop;
using PrinoTo.Windows.Interfaces;
using PrinoTo.ModelsData;
using ZALVOTRA.MasterStyle;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("WifiAdvancedSetupViewModel")]
    public class WifiAdvancedSetupViewModel : WindowViewModelBase
    {
        public IDelegateCommand OnConfigModeChangedCommand { get; private set; }
        public IDelegateCommand IpAddressChangeCommand { get; private set; }
        public IDelegateCommand SubnetMaskChangeCommand { get; private set; }
        public IDelegateCommand GateWayChangeCommand { get; private set; }
        public IDelegateCommand SaveSettingCommand { get; private set; }

        public IDelegateCommand EditBroadcastingModeCommand { get; private set; }

        /// <summary>
        /// The constructor replaces this default of true with the adapter's actual DHCP state.
        /// </summary>
        private bool _IsSelectedDHCP = true;
        public bool IsSelectedDHCP { get => _IsSelectedDHCP; set => SetPropertyValue(ref _IsSelectedDHCP, value, () => this.IsSelectedDHCP); }

        private string _IpAddress;
        public string IpAddress
        {
            get => _IpAddress;
            set
            {
                if (SetPropertyValue(ref this._IpAddress, value, () => this.IpAddress))
                {
                    if (string.IsNullOrEmpty(IpAddress))
                    {
                        IpAddress = "0.0.0.0";
                    }
                }
            }
        }

        private string _SubnetMask;
        public string SubnetMask
        {
            get => _SubnetMask;
            set
            {
                if (SetPropertyValue(ref this._SubnetMask, value, () => this.SubnetMask))
                {
                    if (string.IsNullOrEmpty(SubnetMask))
                    {
                        SubnetMask = "0.0.0.0";
                    }
                }

            }
        }

        private string _GateWay;
        public string GateWay
        {
            get => _GateWay;
            set
            {
                if (SetPropertyValue(ref this._GateWay, value, () => this.GateWay))
                {
                    if (string.IsNullOrEmpty(GateWay))
                    {
                        GateWay = "0.0.0.0";
                    }
                }
            }
        }

        private BroadcastMode _SelectedBroadcastMode;
        public BroadcastMode SelectedBroadcastMode
        {
            get => _SelectedBroadcastMode;
            set => SetPropertyValue(ref _SelectedBroadcastMode, value, () => this.SelectedBroadcastMode);
        }


        private bool _IsSetting;
        public bool IsSetting
        {
            get => _IsSetting; set => SetPropertyValue(ref this._IsSetting, value, () => this.IsSetting);
        }

        /// <summary>
        /// Holds the settingID passed to the constructor; SaveSetting sends it as the adapter name.
        /// </summary>
        string _guid;

        /// <summary>
        /// IsSelectedDHCP must be set before LoadNetworkAdapterInfo runs, because the load reads
        /// that flag to decide whether to copy the manual addresses.
        /// </summary>
        public WifiAdvancedSetupViewModel(string settingID)
        {
            OnConfigModeChangedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(new Action<System.Windows.RoutedEventArgs>(OnConfigModeChanged));
            IpAddressChangeCommand = new DelegateCommand(IpAddressChange);
            SubnetMaskChangeCommand = new DelegateCommand(SubnetMaskChange);
            GateWayChangeCommand = new DelegateCommand(GateWayChange);
            SaveSettingCommand = new DelegateCommand(SaveSetting);
            EditBroadcastingModeCommand = new DelegateCommand(EditBroadcastingMode);
            _guid = settingID;

            IsSelectedDHCP = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.Ethernet.DhcpEnabled;
            LoadNetworkAdapterInfo();
            SelectedBroadcastMode = UserConfig.Instance.WLANBroadcastingMode;
        }

        private void LoadNetworkAdapterInfo()
        {

            // In DHCP mode the fields are left untouched. On first load they stay null, and after
            // a switch they keep whatever they showed before.
            if (!IsSelectedDHCP)
            {

                IpAddress = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.Ethernet.IpAddress;
                SubnetMask = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.Ethernet.SubnetMask;
                GateWay = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.Ethernet.Gateway;
            }
        }

        /// <summary>
        /// Both a reply that is not OK and any exception during the request end in the catch block,
        /// which clears IsSetting and shows a warning. Only a full success closes the window.
        /// </summary>
        public async void SaveSetting()
        {
            var rd = LanguageHelper.LanguageResource;
            try
            {
                IsSetting = true;
                await Task.Run(() =>
                {
                    NngSetEthernet msg = new NngSetEthernet()
                    {
                        AdapterName = _guid,
                        IsSelectedDHCP = IsSelectedDHCP,
                        IpAddress = this.IpAddress,
                        SubnetMask = this.SubnetMask,
                        GateWay = this.GateWay
                    };
                    // Uses a 15000 receive timeout for this request, then sets it back to -1 right
                    // after the call returns.
                    Nng.NngClient.Entity.SetReqReceiveOutTime(15000);
                    NngCommMsg rMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetWLANEthernet, msg);
                    Nng.NngClient.Entity.SetReqReceiveOutTime(-1);
                    var outMsg = rMsg.GetNngModel<NngWifi>();
                    if (!outMsg.IsOK)
                    {
                        // The throw carries no message; it only routes a rejected reply into the
                        // shared failure handling below.
                        throw new Exception();
                    }
                });
                IsSetting = false;
                // Runs after the await, so the close request passes true as the dialog result once
                // the device has accepted the settings.
                RaiseCloseRequest(true);
            }
            catch
            {
                IsSetting = false;
                // The warning is shown through the dispatcher and awaited inside that callback, so
                // SaveSetting itself does not wait for the user to dismiss it.
                DispatcherInvoke(async () =>
                {
                    var saveFaild = CombineMultiLanguage(new List<string>() { rd["Save"].ToString(), rd["Failed"].ToString() });
                    await PrinoToMessageDialog.ShowDialogWarning(this, saveFaild, rd["Tip"].ToString());
                });
            }

        }

        /// <summary>
        /// Offers every BroadcastMode value, with the current selection preselected. The choice is
        /// applied and written to UserConfig only when the dialog result is the boolean true. A
        /// null or false result leaves both the property and the stored config unchanged.
        /// </summary>
        public async void EditBroadcastingMode()
        {
            var rd = LanguageHelper.LanguageResource;
            var list = Enum.GetValues(typeof(BroadcastMode)).Cast<BroadcastMode>().ToList();
            SelectItemDialogViewModel<BroadcastMode> viewModel = new SelectItemDialogViewModel<BroadcastMode>(list, this.SelectedBroadcastMode, rd["RadioMode"].ToString());
            if (await ShowMaterialDialog(viewModel) is bool b && b)
            {
                this.SelectedBroadcastMode = viewModel.Result;
                // Saving right away keeps the choice in the user config, separate from
                // SaveSetting.
                UserConfig.Instance.WLANBroadcastingMode = SelectedBroadcastMode;
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// Bound to the DHCP/manual switch. Switching to manual fills the fields from the adapter,
        /// while switching to DHCP leaves them as they are.
        /// </summary>
        public void OnConfigModeChanged(System.Windows.RoutedEventArgs args)
        {
            LoadNetworkAdapterInfo();
        }
        public void IpAddressChange()
        {
            var rd = LanguageHelper.LanguageResource;
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(rd["IPAddress"].ToString(), this.IpAddress);
            if (digitalKeyboard.ShowDialog() == true)
            {
                this.IpAddress = digitalKeyboard.ReturnValue;
            }
        }

        /// <summary>
        /// Same keyboard flow as IpAddressChange, applied to the subnet mask.
        /// </summary>
        public void SubnetMaskChange()
        {
            var rd = LanguageHelper.LanguageResource;
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(rd["Netmask"].ToString(), this.SubnetMask);
            if (digitalKeyboard.ShowDialog() == true)
            {
                this.SubnetMask = digitalKeyboard.ReturnValue;
            }
        }

        /// <summary>
        /// Same keyboard flow as IpAddressChange, applied to the gateway.
        /// </summary>
        public void GateWayChange()
        {
            var rd = LanguageHelper.LanguageResource;
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(rd["Gateway"].ToString(), this.GateWay);
            if (digitalKeyboard.ShowDialog() == true)
            {
                this.GateWay = digitalKeyboard.ReturnValue;
            }
        }

        /// <summary>
        /// 檢查閘道是否存在
        /// </summary>
        /// <param name="orderGateWay"></param>
        /// <returns></returns>
        private bool CheckGateWayIsUsed(string orderGateWay)
        {
            // Compares only each interface's first gateway address, by exact string. Returns true
            // on the first match and false if no interface matches.
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkItem in networkInterfaces)
            {
                IPInterfaceProperties networkProperties = networkItem.GetIPProperties();
                string gatewayIP = networkProperties.GatewayAddresses.FirstOrDefault()?.Address.ToString();
                if (!string.IsNullOrEmpty(gatewayIP) && gatewayIP == orderGateWay)
                    return true;
            }
            return false;
        }
    }
}
