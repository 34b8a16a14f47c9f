/*
 * Shows the state of one WLAN adapter and lets the user turn it on or off, browse networks and
 * open advanced settings. Adapter state arrives as NngWifi through Entity.OnWifiReceivedChange and
 * is copied into AdapterInfoCase, while the adapter GUID is kept for later requests.
 * EnabledOrNotWifiAsync runs the on/off request on a background task. OpenWifi and CloseWifi
 * detach the change handler during the request and reattach it afterwards, so fresh state comes
 * only from the next event. The handler is attached in the constructor and detached in OnClosed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using PrinoTo.Framework.Interfaces;
using PrinoTo.Framework.Logging;
using PrinoTo.IconPacks;
using PrinoTo.Utils.Windows.DirectIO;
using PrinoTo.Utils.Windows.DirectoryService;
using PrinoTo.Utils.Windows.Template;
using PrinoTo.Widgets;
using PrinoTo.Wpf.Helpers;
using PrinoTo.Utils.Windows.Dialog;
using PrinoTo.Windows.Common;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using PrinoTo.Windows.ValueConverters.Enums;
using Microsoft.Win32;
using Newtonsoft.Json;
using ZALVOTRA.ViewModels;
using Net328.Extension;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using System.Net.NetworkInformation;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using Selbera.Log;
using System.Windows;
using static NngInteractiveFramework.NngModelDefine;
using Nng;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each request of this export, so each window
    /// gets its own subscription and its own AdapterInfoCase.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("WifiManagerViewModel")]
    public class WifiManagerViewModel : WindowViewModelBase
    {
        private bool _IsLoadInfo = false;
        private const int _retryCount = 3;
        public IDelegateCommand EnabledOrNotWifiCommand { get; private set; }
        public IDelegateCommand ShowWifiListCommand { get; private set; }
        public IDelegateCommand AdvancedSetupCommand { get; private set; }

        public bool IsLoadInfo
        { 
            get {return _IsLoadInfo;} 
            set {base.SetPropertyValue(ref _IsLoadInfo, value, () => IsLoadInfo);}        
        }
        /// <summary>
        /// Starts true and is false only while an on/off request is running.
        /// </summary>
        private bool _IsExecuteIO = true;
        public bool IsExecuteIO
        {
            get { return _IsExecuteIO; }
            set { base.SetPropertyValue(ref _IsExecuteIO, value, () => IsExecuteIO); }
        }
        private AdapterInfo _AdapterInfoCase = new AdapterInfo();
        public AdapterInfo AdapterInfoCase
        {
            get { return _AdapterInfoCase; }
            set { base.SetPropertyValue(ref _AdapterInfoCase, value, () => AdapterInfoCase); }
        }
        /// <summary>
        /// Adapter GUID from the last event. It is empty when no adapter was reported, and then the
        /// on/off command sends nothing.
        /// </summary>
        string _adapterGuid;

        public WifiManagerViewModel()
        {
            ShowWifiListCommand = new DelegateCommand(ShowWifiList);
            EnabledOrNotWifiCommand = new DelegateCommand(EnabledOrNotWifiAsync);
            AdvancedSetupCommand = new DelegateCommand(AdvancedSetup);

            // The current state is applied once before subscribing, so the view is filled without
            // waiting for an event. Removing before adding keeps at most one subscription of this
            // handler.
            OnWifiReceivedChange(Entity.NngWifiEntity);          
            Entity.OnWifiReceivedChange -= OnWifiReceivedChange;
            Entity.OnWifiReceivedChange += OnWifiReceivedChange;
        }
        void OnWifiReceivedChange(NngWifi wifi)
        {
            var lang = LanguageHelper.LanguageResource;
            // A null wifi or an empty WlanInterfaceGuid is treated as no adapter: the GUID is
            // cleared and the status shows WLAN closed.
            if (!string.IsNullOrEmpty(wifi?.WlanInterfaceGuid))
            {
                _adapterGuid = wifi.WlanInterfaceGuid;
                AdapterInfoCase.IsDHCP = wifi.Ethernet.DhcpEnabled;
                AdapterInfoCase.MacAddress = wifi.Ethernet.PhysicalAddress;
                AdapterInfoCase.WiFiIsTurnOn = wifi.WlanIsTurnOn;
                if (wifi.WlanIsTurnOn)
                {
                    if (wifi.WiFiIsConnected)
                    {                        
                        AdapterInfoCase.WifiName = wifi.WifiName;
                        AdapterInfoCase.IsConnect = true;
                        // Shows DhcpIpAddress when DHCP is enabled, otherwise IpAddress, prefixed
                        // with two spaces.
                        AdapterInfoCase.IpAddress = "  " + (AdapterInfoCase.IsDHCP ? wifi.Ethernet.DhcpIpAddress : wifi.Ethernet.IpAddress);
                    }
                    else
                    {
                        // Status text comes from localized resource keys, passed to
                        // CombineMultiLanguage in display order.
                        AdapterInfoCase.ConnectState = CombineMultiLanguage(new List<string>() { lang["WLAN"].ToString(), lang["NotConnected"].ToString() });
                        AdapterInfoCase.IsConnect = false;
                    }
                              
                }
                else
                {
                    // When the radio is off, only ConnectState changes here; IsConnect, WifiName
                    // and IpAddress keep their earlier values.
                    AdapterInfoCase.ConnectState = CombineMultiLanguage(new List<string>() { lang["WLAN"].ToString(), lang["Close"].ToString() });
                }                
            }
            else
            {
                _adapterGuid = string.Empty;
                AdapterInfoCase.WiFiIsTurnOn = false;
                AdapterInfoCase.MacAddress = string.Empty;                              
                AdapterInfoCase.ConnectState = CombineMultiLanguage(new List<string>() { lang["WLAN"].ToString(), lang["Close"].ToString() });
                AdapterInfoCase.IsConnect = false;
            }
        }
        public override void OnClosed(EventArgs e)
        {
            // An event subscription keeps this instance reachable from Entity, so detaching here
            // stops a closed window's model from receiving further updates.
            Entity.OnWifiReceivedChange -= OnWifiReceivedChange;
            base.OnClosed(e);
        }

        public static object Lock = new object();

        /// <summary>
        /// Declared async void so it can back a command. The adapter call runs on a thread-pool
        /// task while IsExecuteIO is false. The current WiFiIsTurnOn decides the direction, so the
        /// command toggles whatever state was last reported. OpenWifi and CloseWifi catch their own
        /// exceptions, so the await normally completes and IsExecuteIO returns to true.
        /// </summary>
        public async void EnabledOrNotWifiAsync()
        {
            IsExecuteIO = false;
            await Task.Run(() =>
            {
                if (!string.IsNullOrEmpty(_adapterGuid))
                {
                    if (AdapterInfoCase.WiFiIsTurnOn)
                    {
                        CloseWifi();
                    }
                    else
                    {
                        OpenWifi();
                    }
                }
            });
            IsExecuteIO = true;
        }
        void OpenWifi()
        {
            var lang = LanguageHelper.LanguageResource;
            // The handler is detached so that events arriving during the request do not overwrite
            // the in-progress ConnectState text.
            Entity.OnWifiReceivedChange -= OnWifiReceivedChange;
            try
            {
                AdapterInfoCase.IsConnect = false;
                AdapterInfoCase.ConnectState = CombineMultiLanguage(new List<string>() { lang["Being"].ToString(), lang["Open"].ToString(), lang["WLAN"].ToString(), lang["Ellipsis"].ToString() });
                NngSetWlanTurnOn nngSet = new NngSetWlanTurnOn() { Guid = _adapterGuid, State = true };
                // Sends WlanTurnOnOrOff with State true and parses the reply as NngWifi. The reply
                // is not copied into AdapterInfoCase, which changes again only on the next
                // OnWifiReceivedChange event.
                NngCommMsg rsp = NngClient.Entity.ReqSendAndyRecv(MethodName.WlanTurnOnOrOff, nngSet);
                NngWifi nngWifi = rsp.GetNngModel<NngWifi>();
            }
            catch (Exception ex)
            {
                // Any failure of the request or of parsing is logged and swallowed, and the
                // in-progress text stays until the next event.
                LogHelper.Exception(ex);
            }
            finally
            {
                // Reattaching in finally restores updates even after a failure, and removing first
                // keeps a single subscription.
                Entity.OnWifiReceivedChange -= OnWifiReceivedChange;
                Entity.OnWifiReceivedChange += OnWifiReceivedChange;
            }
        }
        
        /// <summary>
        /// Works like OpenWifi but sends State false with a closing message, using the same detach,
        /// request and reattach order.
        /// </summary>
        void CloseWifi()
        {
            var lang = LanguageHelper.LanguageResource;
            Entity.OnWifiReceivedChange -= OnWifiReceivedChange;
            try
            {
                AdapterInfoCase.IsConnect = false;
                AdapterInfoCase.ConnectState = CombineMultiLanguage(new List<string>() { lang["Being"].ToString(), lang["Close"].ToString(), lang["WLAN"].ToString(), lang["Ellipsis"].ToString() });
                NngSetWlanTurnOn nngSet = new NngSetWlanTurnOn() { Guid = _adapterGuid, State = false };
                NngCommMsg rsp = NngClient.Entity.ReqSendAndyRecv(MethodName.WlanTurnOnOrOff, nngSet);
                NngWifi nngWifi = rsp.GetNngModel<NngWifi>();
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
            finally
            {
                Entity.OnWifiReceivedChange -= OnWifiReceivedChange;
                Entity.OnWifiReceivedChange += OnWifiReceivedChange;
            }
        }

        void ShowWifiList()
        {
            WifiListViewModel vm = new WifiListViewModel();
            var result = this._uiVisualizer.ShowDialog("WifiListWindow", vm);
        }

        void AdvancedSetup()
        {
            // The advanced dialog receives the current adapter GUID. When it returns true, only
            // IsDHCP is refreshed from Entity.NngWifiEntity; a false or null result changes
            // nothing.
            WifiAdvancedSetupViewModel vm = new WifiAdvancedSetupViewModel(this._adapterGuid);
            var result = this._uiVisualizer.ShowDialog("WifiAdvancedSetupWindow", vm);
            if (result==true)
            {
                if (this.AdapterInfoCase is not null) {
                    AdapterInfoCase.IsDHCP = Entity.NngWifiEntity.Ethernet.DhcpEnabled;
                }
            }
        }

        #region class AdapterInfo

        /// <summary>
        /// Adapter state shown by the view. Every property raises change notification through
        /// SetPropertyValue, and the values are written by OnWifiReceivedChange and the on/off
        /// methods.
        /// </summary>
        public class AdapterInfo : SimpleViewModel
        {
            private bool _WiFiIsTurnOn;
            public bool WiFiIsTurnOn
            {
                get { return _WiFiIsTurnOn; }
                set{ base.SetPropertyValue(ref _WiFiIsTurnOn,value, "WiFiIsTurnOn"); }
            }
            private string _WifiName;
            public string WifiName
            {
                get { return _WifiName; }
                set { base.SetPropertyValue(ref _WifiName, value, () => WifiName); }
            }
            private bool _IsEnable;
            public bool IsEnable
            {
                get => _IsEnable;
                set { base.SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
            }
            private string _MacAddress;
            public string MacAddress
            {
                get => _MacAddress;
                set { base.SetPropertyValue(ref _MacAddress, value, () => MacAddress); }
            }
            private string _ConnectState;
            public string ConnectState
            {
                get => _ConnectState;
                set { base.SetPropertyValue(ref _ConnectState, value, () => ConnectState); }
            }
            private bool _IsDHCP;
            public bool IsDHCP
            {
                get => _IsDHCP;
                set { base.SetPropertyValue(ref _IsDHCP, value, () => IsDHCP); }
            }
            private bool _IsConnect;
            public bool IsConnect
            {
                get => _IsConnect;
                set { base.SetPropertyValue(ref _IsConnect, value, () => IsConnect); }
            }
            private string _IpAddress;
            public string IpAddress
            {
                get => _IpAddress;
                set { base.SetPropertyValue(ref _IpAddress, value, () => IpAddress); }
            }
        }

        #endregion
    }


}
