/*
 * Backs the window that edits one Ethernet adapter's IP settings, either DHCP or manual. The
 * constructor finds the adapter by name in the shared Entity list, copies its DHCP flag and MAC,
 * and fills the address fields. While the window is open, the class listens to the Entity's
 * IP-change event and refreshes the fields when DHCP is selected. Each address is edited through a
 * modal DigitalKeyboard. Saving sends an NngSetEthernet request on a worker thread, replaces the
 * cached adapter with the reply or reloads it from the shared list, and shows a result dialog.
 * MyAccessPoint turns a Wi-Fi signal strength into one of five icon resource keys.
 */
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Localization.Lib;
using PrinoTo.Models;
using PrinoTo.Windows.Mvvm;
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.Models;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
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
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// Ethernet設定
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("EthernetSettingsViewModel")]
    public class EthernetSettingsViewModel : ZALVOTRA.MasterStyle.WindowViewModelBase
    {
        #region DelegateCommand
        /// <summary>
        /// 配置模式改變產生程式碼
        /// </summary>
        public IDelegateCommand OnConfigModeChangedCommand { get; set; }

        /// <summary>
        /// 保存配置模式改變產生
        /// </summary>
        public IDelegateCommand SaveManualSettingsCommand { get; set; }

        public IDelegateCommand IpAddressChangeCommand { get; private set; }

        public IDelegateCommand SubnetMaskChangeCommand { get; private set; }

        public IDelegateCommand GateWayChangeCommand { get; private set; }
        #endregion DelegateCommand
        #region Notify
        /// <summary>
        /// True only while LoadNetworkAdapterInfo copies adapter values into the address fields.
        /// </summary>
        private bool _IsLoading;
        public bool IsLoading
        {
            get => _IsLoading; set => SetPropertyValue(ref this._IsLoading, value, () => this.IsLoading);
        }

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

        private string _MAC;
        public string MAC { get => _MAC; set => SetPropertyValue(ref this._MAC, value, () => this.MAC); }

        private bool _IsSelectedDHCP;
        public bool IsSelectedDHCP { get => _IsSelectedDHCP; set => SetPropertyValue(ref _IsSelectedDHCP, value, () => this.IsSelectedDHCP); }

        private bool _IsSetting;
        /// <summary>
        /// True while SaveManualSettings is waiting for the device reply, and set back to false
        /// once the background request finishes.
        /// </summary>
        public bool IsSetting
        {
            get => _IsSetting; set => SetPropertyValue(ref this._IsSetting, value, () => this.IsSetting);
        }
        #endregion

        /// <summary>
        /// adapterID must match an AdapterName in NngEthernetListEntity. If it does not,
        /// FirstOrDefault returns null and reading DhcpEnabled on the next line throws. Commands
        /// are created before any data is loaded.
        /// </summary>
        public EthernetSettingsViewModel(string adapterID)
        {

            OnConfigModeChangedCommand = new DelegateCommand<System.Windows.RoutedEventArgs>(new Action<System.Windows.RoutedEventArgs>(OnConfigModeChanged));
            SaveManualSettingsCommand = new DelegateCommand(SaveManualSettings);

            IpAddressChangeCommand = new DelegateCommand(IpAddressChange);
            SubnetMaskChangeCommand = new DelegateCommand(SubnetMaskChange);
            GateWayChangeCommand = new DelegateCommand(GateWayChange);

            _adapter = NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity.FirstOrDefault(o => o.AdapterName == adapterID);

            IsSelectedDHCP = _adapter.DhcpEnabled;
            // Records the adapter's DHCP state once, at opening. LoadNetworkAdapterInfo reads it
            // later to decide which address set to show.
            isDHCPModel = _adapter.DhcpEnabled;
            MAC = _adapter.PhysicalAddress;

            LoadNetworkAdapterInfo();

            // The shared Entity keeps a reference to this handler until OnClosed removes it.
            // Without that removal, a closed window would keep receiving address updates and stay
            // alive.
            NngInteractiveFramework.NngModelDefine.Entity.OnIPAddressChanged += EthernetClass_OnIPAddressChanged;
        }

        public override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            NngInteractiveFramework.NngModelDefine.Entity.OnIPAddressChanged -= EthernetClass_OnIPAddressChanged;
        }

        /// <summary>
        /// The constructor always overwrites this initial instance. Save and the IP-change handler
        /// replace it with newer adapter objects.
        /// </summary>
        private NngEthernet _adapter = new NngEthernet();
        /// <summary>
        /// Looks the adapter up again by the current name, because the shared list may now hold a
        /// new object with fresh addresses. The fields are overwritten only in DHCP mode, so manual
        /// entries the user is typing are left alone.
        /// </summary>
        private void EthernetClass_OnIPAddressChanged()
        {
            _adapter = NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity.FirstOrDefault(o => o.AdapterName == _adapter.AdapterName);

            if (IsSelectedDHCP)
            {
                IpAddress = _adapter.DhcpIpAddress;
                SubnetMask = _adapter.DhcpSubnetMask;
                GateWay = _adapter.DhcpGateway;
            }
        }
        /// <summary>
        /// Bound to the DHCP/manual mode switch; it reloads the fields so they show the set that
        /// matches the new selection.
        /// </summary>
        private void OnConfigModeChanged(System.Windows.RoutedEventArgs args)
        {
            LoadNetworkAdapterInfo();
        }

        /// <summary>
        /// Runs on the UI dispatcher because the bound properties are set here. DHCP-assigned
        /// values appear only when the adapter was DHCP at opening and DHCP is still selected. For
        /// example, an adapter opened with a static address and then switched to DHCP still shows
        /// its static IpAddress, SubnetMask and Gateway.
        /// </summary>
        private void LoadNetworkAdapterInfo()
        {
            DispatcherInvoke(() =>
            {
                IsLoading = true;


                if (isDHCPModel && IsSelectedDHCP)
                {
                    IpAddress = _adapter.DhcpIpAddress;
                    SubnetMask = _adapter.DhcpSubnetMask;
                    GateWay = _adapter.DhcpGateway;
                }
                else
                {
                    IpAddress = _adapter.IpAddress;
                    SubnetMask = _adapter.SubnetMask;
                    GateWay = _adapter.Gateway;
                }
                IsLoading = false;
            });
        }

        bool isDHCPModel = false;
        /// <summary>
        /// One request carries both modes: IsSelectedDHCP tells the device whether to apply DHCP or
        /// the three address fields. The network call runs inside Task.Run so the UI stays
        /// responsive while IsSetting is true.
        /// </summary>
        private async void SaveManualSettings()
        {
            var rd = LanguageHelper.LanguageResource;
            IsSetting = true;
            await Task.Run(() =>
            {
                try
                {
                    NngSetEthernet msg = new NngSetEthernet()
                    {
                        AdapterName = _adapter.AdapterName,
                        IsSelectedDHCP = IsSelectedDHCP,
                        IpAddress = this.IpAddress,
                        SubnetMask = this.SubnetMask,
                        GateWay = this.GateWay,
                    };
                    // Raises the receive timeout to 15000 for this one request, and sets it back
                    // to -1 after the reply has been read.
                    Nng.NngClient.Entity.SetReqReceiveOutTime(15000);
                    NngCommMsg rMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetEthernetAsync, msg);
                    var recvEthernet = rMsg.GetNngModel<NngEthernet>();
                    Nng.NngClient.Entity.SetReqReceiveOutTime(-1);
                    // On success the reply becomes the cached adapter. On failure the adapter is
                    // re-read from the shared list by name, so later refreshes use the state the
                    // device still holds.
                    if (recvEthernet.IsOK)
                    {
                        _adapter = recvEthernet;

                        // This code runs on a worker thread, so the result dialog is marshalled to
                        // the UI dispatcher.
                        DispatcherInvoke(async () =>
                        {
                            var saveSucceed = CombineMultiLanguage(new List<string>() { rd["Save"].ToString(), rd["Successful"].ToString() });
                            InformationDialog dialog = new InformationDialog(rd["Tip"], saveSucceed, true);
                            dialog.ShowDialog();
                        });
                    }
                    else
                    {
                        _adapter = NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity.FirstOrDefault(o => o.AdapterName == _adapter.AdapterName);
                        DispatcherInvoke(async () =>
                        {
                            var saveFaild = CombineMultiLanguage(new List<string>() { rd["Save"].ToString(), rd["Failed"].ToString() });
                            InformationDialog dialog = new InformationDialog(rd["Tip"], saveFaild, false);
                            dialog.ShowDialog();
                        });
                    }
                }
                catch
                {
                    DispatcherInvoke(async () =>
                    {
                        var saveFaild = CombineMultiLanguage(new List<string>() { rd["Save"].ToString(), rd["Failed"].ToString() });
                        InformationDialog dialog = new InformationDialog(rd["Tip"], saveFaild, false);
                        dialog.ShowDialog();
                    });
                }
            });
             // Runs after the background task completes, whether the save succeeded or failed.
             IsSetting = false;
        }
        private void IpAddressChange()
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
        private void SubnetMaskChange()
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
        private void GateWayChange()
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

    /// <summary>
    /// Holds one Wi-Fi access point for display, with the signal strength turned into an icon key
    /// once, at construction.
    /// </summary>
    public class MyAccessPoint : SimpleViewModel
    {
        public MyAccessPoint(uint signalStrength, bool isConnecting, string name, bool hasProfile, bool isPasswordRequired)
        {
            // Maps strength to five icons: 0 uses Strength0, 1–25 uses Strength1, 26–50 uses
            // Strength2, 51–75 uses Strength3, and anything above 75 uses Strength4. For example,
            // 60 falls in the third range and selects Strength3.
            if (signalStrength == 0)
            {
                this.SignalStrengthIcon = "wifi_Open_Strength0_DrawingImage";
            }
            else if (signalStrength > 0 && signalStrength <= 25)
            {
                this.SignalStrengthIcon = "wifi_Open_Strength1_DrawingImage";
            }
            else if (signalStrength > 25 && signalStrength <= 50)
            {
                this.SignalStrengthIcon = "wifi_Open_Strength2_DrawingImage";
            }
            else if (signalStrength > 50 && signalStrength <= 75)
            {
                this.SignalStrengthIcon = "wifi_Open_Strength3_DrawingImage";
            }
            else
            {
                this.SignalStrengthIcon = "wifi_Open_Strength4_DrawingImage";
            }

            this.IsConnecting = isConnecting;
            this.WifiName = name;
            this.HasProfile = hasProfile;
            this.IsPasswordRequired = isPasswordRequired;
        }

        /// <summary>
        /// These credentials are plain properties that raise no change notification; each starts as
        /// an empty string.
        /// </summary>
        public string Domain { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;

        private string _WifiName;
        public string WifiName
        {
            get => this._WifiName;
            set => SetPropertyValue(ref this._WifiName, value, "WifiName");
        }

        private bool _HasProfile;
        public bool HasProfile
        {
            get => this._HasProfile;
            set => SetPropertyValue(ref this._HasProfile, value, "HasProfile");
        }

        private bool _IsPasswordRequired;
        public bool IsPasswordRequired
        {
            get => this._IsPasswordRequired;
            set => SetPropertyValue(ref this._IsPasswordRequired, value, "IsPasswordRequired");
        }


        private string _SignalStrengthIcon;
        public string SignalStrengthIcon
        {
            get => this._SignalStrengthIcon;
            set => SetPropertyValue(ref this._SignalStrengthIcon, value, "SignalStrengthIcon");
        }


        private bool _IsConnecting;
        /// <summary>
        /// Unlike the other notifying properties in this class, this one names itself through an
        /// expression rather than a string.
        /// </summary>
        public bool IsConnecting { get => _IsConnecting; set => SetPropertyValue(ref _IsConnecting, value, () => this.IsConnecting); }
    }
}
