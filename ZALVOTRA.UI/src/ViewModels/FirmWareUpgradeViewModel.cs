/*
 * Backs the firmware upgrade window with two commands. The USB command opens the package-selection
 * dialog only when a USB disk is reported online and otherwise shows a localized notice. The
 * network command opens the online upgrade window.
 */
using PrinoTo.Framework;
using PrinoTo.Framework.Core;
using PrinoTo.Framework.MVVM;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Module.Dialog;
using PrinoTo.Windows.Module.UsbReader;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.Controller;
using ZALVOTRA.Views;
using System.Windows.Controls;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("FirmWareUpgradeViewModel")]
    public class FirmWareUpgradeViewModel : WindowViewModelBase
    {
        public IDelegateCommand OpenUsbUpgradePageCommand { get; private set; }
        public IDelegateCommand OpenNetworkUpgradePageCommand { get; private set; }
        public FirmWareUpgradeViewModel()
        {
            OpenUsbUpgradePageCommand = new DelegateCommand(OpenUsbUpgrade);
            OpenNetworkUpgradePageCommand = new DelegateCommand(OpenNetworkUpgrade);
        }


        private void OpenUsbUpgrade()
        {
            var rd = LanguageHelper.LanguageResource;
            // The online flag comes from SystemStatusManager. When it is false, the user gets only
            // the "disk does not exist" notice and no file list.
            if (SystemStatusManager.Instance.UDiskIsOnline)
            {
                SelectUpgradeFileViewModel selectDataViewModel = new SelectUpgradeFileViewModel();
                this._uiVisualizer.ShowDialog("SelectUpgradeFileWindow", selectDataViewModel);
            }
            else
            {
                base.DispatcherInvoke(async () =>
                {
                    InformationDialog dialog = new InformationDialog(rd["FirmwareUpgrade"].ToString(), rd["UDiskDoesNotExist"].ToString(), false);
                    dialog.ShowDialog();
                });
            }
        }

        private async void OpenNetworkUpgrade()
        {
            // The online upgrade window receives a plain WindowViewModelBase rather than a
            // dedicated view model.
            this._uiVisualizer.ShowDialog("OnlineUpgradeWindow", new WindowViewModelBase());
        }
    }
}
