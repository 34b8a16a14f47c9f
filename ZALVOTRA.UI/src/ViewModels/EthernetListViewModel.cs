/*
 * Shows up to two network adapters and opens a settings dialog for either one. The constructor
 * subscribes to Entity.OnIPAddressChanged and loads adapter data from
 * Entity.NngEthernetListEntity, wrapping each entry in an AdapterInfo. OnClosed removes the
 * subscription, so a closed window stops reloading. A settings dialog that returns true triggers
 * another load.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using static NngInteractiveFramework.NngModelDefine;
using ZALVOTRA.Helper;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Windows;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("EthernetListViewModel")]
    public class EthernetListViewModel : MasterStyle.WindowViewModelBase
    {
        private AdapterInfo _FirstEthernet;
        public AdapterInfo FirstEthernet
        {
            get
            {
                return _FirstEthernet;
            }
            set
            {
                SetPropertyValue(ref _FirstEthernet, value, () => FirstEthernet);
            }
        }

        private AdapterInfo _SecondEthernet;
        public AdapterInfo SecondEthernet
        {
            get
            {
                return _SecondEthernet;
            }
            set
            {
                SetPropertyValue(ref _SecondEthernet, value, () => SecondEthernet);
            }
        }

        public IDelegateCommand SettingFirstEthernetCommand { get; private set; }
        public IDelegateCommand SettingSecondEthernetCommand { get; private set; }

        public EthernetListViewModel()
        {
            SettingFirstEthernetCommand = new DelegateCommand(SettingFirstEthernet);
            SettingSecondEthernetCommand = new DelegateCommand(SettingSecondEthernet);
            // Detached in OnClosed; without that, the event source would keep calling this
            // instance after the window closes.
            Entity.OnIPAddressChanged += EthernetClass_OnIPAddressChanged;
            LoadEthernetInfo();
        }

        public override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Entity.OnIPAddressChanged -= EthernetClass_OnIPAddressChanged;
        }

        private void EthernetClass_OnIPAddressChanged()
        {
            LoadEthernetInfo();
        }

        /// <summary>
        /// On the EDSIMS target, both adapters are filled only when at least two entries exist, and
        /// in reverse order: entry 1 becomes First and entry 0 Second. On other targets, entries 0
        /// and 1 fill First and Second independently, so a one-entry list sets only First. A
        /// property whose entry is missing keeps its previous value.
        /// </summary>
        private void LoadEthernetInfo()
        {
            if (SystemConfig.TargetHost == TargetHost.EDSIMS)
            {
                if (Entity.NngEthernetListEntity.Count >= 2)
                {
                    FirstEthernet = new AdapterInfo(Entity.NngEthernetListEntity[1]);
                    SecondEthernet = new AdapterInfo(Entity.NngEthernetListEntity[0]);
                }
            }
            else
            {
                if (Entity.NngEthernetListEntity.Count >= 1)
                {
                    FirstEthernet = new AdapterInfo(Entity.NngEthernetListEntity[0]);

                }

                if (Entity.NngEthernetListEntity.Count >= 2)
                {
                    SecondEthernet = new AdapterInfo(Entity.NngEthernetListEntity[1]);
                }
            }
        }

        /// <summary>
        /// A missing adapter name or a disabled IP shows the no-network-cable warning instead of
        /// the dialog. Otherwise the settings window opens for this adapter's SettingID, and the
        /// list reloads only on a true result.
        /// </summary>
        private async void SettingFirstEthernet()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            if (string.IsNullOrEmpty(FirstEthernet.SettingID) || !FirstEthernet.IpEnabled)
            {
                await PrinoToMessageDialog.ShowDialogWarning(this, languageResource["NoNetworkCable"].ToString(), languageResource["Tip"].ToString());
            }
            else
            {
                var viewmodel = new EthernetSettingsViewModel(FirstEthernet.SettingID);
                var DialogBoolResult = _uiVisualizer.ShowDialog("EthernetSettingsWindow", viewmodel);
                if (DialogBoolResult.HasValue && DialogBoolResult.Value)
                {
                    LoadEthernetInfo();
                }
            }
        }

        /// <summary>
        /// Same flow as SettingFirstEthernet, applied to the second adapter.
        /// </summary>
        private async void SettingSecondEthernet()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            if (string.IsNullOrEmpty(SecondEthernet.SettingID) || !SecondEthernet.IpEnabled)
            {
                await PrinoToMessageDialog.ShowDialogWarning(this, languageResource["NoNetworkCable"].ToString(), languageResource["Tip"].ToString());
            }
            else
            {
                var viewmodel = new EthernetSettingsViewModel(SecondEthernet.SettingID);
                var DialogBoolResult = _uiVisualizer.ShowDialog("EthernetSettingsWindow", viewmodel);
                if (DialogBoolResult.HasValue && DialogBoolResult.Value)
                {
                    LoadEthernetInfo();
                }
            }
        }

    }

    /// <summary>
    /// Display snapshot of one adapter; a null source leaves IsShow false and every other member at
    /// its default.
    /// </summary>
    public class AdapterInfo
    {
        public bool IsShow { get; set; } = false;
        public bool IpEnabled { get; set; } = false;

        public AdapterInfo(NngEthernet ethernet)
        {
            if (ethernet != null)
            {
                IsShow = true;
                // The adapter name serves as the id passed to EthernetSettingsViewModel.
                SettingID = ethernet.AdapterName;
                MAC = ethernet.PhysicalAddress;
                IpEnabled = ethernet.IPEnabled;
                DHCPEnabled = ethernet.DhcpEnabled;
                // With DHCP on, the DHCP-assigned address is shown; otherwise the static
                // IpAddress.
                IpAddress = ethernet.DhcpEnabled ? ethernet.DhcpIpAddress : ethernet.IpAddress;
            }
            else
            {
                IsShow = false;
            }
        }
        public string SettingID { get; set; }
        public string MAC { get; set; }
        public string IpAddress { get; set; }
        public bool DHCPEnabled { get; set; }
    }

}
