/*
 * Lists the calibration actions for one module described by a SysCalModuleInfo: cancelling the
 * zero, restoring or clearing calibration data, and opening the multipoint calibration history.
 * The constructor reads the module info once and derives from IsMfc, the support flags, the module
 * type and the pressure type which actions are shown or enabled, along with the wording of the
 * restore action. Zero cancel and restore each confirm with a question dialog, send a
 * request-reply message over the Nng client on the calling thread, and report the reply's IsOK
 * outcome in an information dialog.
 */
using System.Collections.Generic;
using System.Windows;
using PrinoTo.Framework.AppIO.Settings;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("SysCalCommandListViewModel")]
    public  class SysCalCommandListViewModel: WindowViewModelBase
    {
        #region private member.

        /// <summary>
        /// Module whose ID goes into every request; it is kept for the life of this window and
        /// handed on to the multipoint history view model.
        /// </summary>
        private SysCalModuleInfo CalibrationInfo;
        #endregion
        #region[public property].

        public bool IsCancelZeroShow
        {
            get { return _IsCancelZeroShow; }
            set { SetPropertyValue(ref _IsCancelZeroShow, value, () => IsCancelZeroShow); }
        }

        public bool IsCalibrationEnable
        {
            get { return _IsCalibrationEnable; }
            set { SetPropertyValue(ref _IsCalibrationEnable, value, () => IsCalibrationEnable); }
        }

        public string RestoreCommandName
        {
            get { return _RestoreCommandName; }
            set
            {
                SetPropertyValue(ref _RestoreCommandName, value, () => RestoreCommandName);
            }
        }

        public string RestoreCommandConfirm
        {
            get { return _RestoreCommandConfirm; }
            set
            {
                SetPropertyValue(ref _RestoreCommandConfirm, value, () => RestoreCommandConfirm);
            }
        }

        private bool _IsCancelZeroShow = false;

        private bool _IsCalibrationEnable = true;

        private string _RestoreCommandName;

        private string _RestoreCommandConfirm;

        #endregion

        #region[public command].

        public IDelegateCommand CancelZeroCommand { get; private set; }

        public IDelegateCommand RecoverFactoryCommand { get; private set; }

        public IDelegateCommand MultiPointCalCommand { get; private set; }

    

        #endregion

        #region[public method].
        public SysCalCommandListViewModel(SysCalModuleInfo calInfo)
        {

            CalibrationInfo = calInfo;

            CancelZeroCommand = new DelegateCommand<ShowSetting>(CancelZero);

            RecoverFactoryCommand = new DelegateCommand<ShowSetting>(RecoverFactory);

            MultiPointCalCommand = new DelegateCommand<ShowSetting>(MultiPointCal);

            // When IsMfc is set the factory support flag decides, otherwise the user flag does;
            // for example, IsMfc false with user support true and factory support false gives
            // true.
            IsCalibrationEnable = calInfo.IsMfc? calInfo.IsFactoryCalibrationSupport:calInfo.IsUserCalibrationSupport;

            

            // Zero cancel is offered only for pressure modules whose pressure type is Gauge; every
            // other module type or pressure type hides it.
            IsCancelZeroShow = (
                calInfo.CalModuleType == ModuleType.Pressure
                && calInfo.PType == NngPressureType.Gauge) == true;

            // IsMfc picks both the title and the confirmation text of the restore action;
            // RecoverFactory reuses these two strings, so they are set here before that command
            // can run.
            RestoreCommandName = calInfo.IsMfc
                ? LanguageHelper.LanguageResource["ClearCalibrationData"].ToString()
                : LanguageHelper.LanguageResource["RestoreCalibrationData"].ToString();

            RestoreCommandConfirm = calInfo.IsMfc
                ? LanguageHelper.LanguageResource["IsClearCalibrationData"].ToString()
                : LanguageHelper.LanguageResource["IsRestoreSettings"].ToString();
        }

        /// <summary>
        /// 命令
        /// </summary>
        /// <param name="obj"></param>
        private void CancelZero(ShowSetting obj)
        {
            var rd = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(rd["CancelZero"].ToString(), rd["IsCancelZero"].ToString());
            bool? result = questionDialog.ShowDialog();
            // A null result, from a dialog closed without a choice, is treated the same as false
            // and sends nothing.
            if (result == true)
            {
               var message = new NngModuleCalibration();
               message.Id = this.CalibrationInfo.ID;
               // The zero reset always carries the User calibration role, whatever IsMfc is.
               message.Role = NngCalibrationRole.User;

               // The call blocks the UI thread until the reply arrives, which lets the result
               // dialog be shown directly without a dispatcher hop.
               var reply = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.ResetZero, message).GetNngModel<NngReplyMsg>();


               if (reply.IsOK)
               {
                   InformationDialog dialog = new InformationDialog(rd["CancelZero"].ToString(), rd["CancelZeroDone"].ToString(), true);
                   dialog.ShowDialog();
               }
               else
               {
                   InformationDialog dialogError = new InformationDialog(rd["CancelZero"].ToString(), rd["Failed"].ToString(), false);
                   dialogError.ShowDialog();
               }
            }
        }


        private void MultiPointCal(ShowSetting obj)
        {
            SysCalMultipointHistoryViewModel viewModel = new SysCalMultipointHistoryViewModel(CalibrationInfo);
            // Opens the history window modally, so this method returns only after that window
            // closes.
            this._uiVisualizer.ShowDialog("SysCalMultipointHistoryWindow", viewModel); 
        }

        private void RecoverFactory(ShowSetting obj)
        {
            var rd = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog= new QuestionDialog(RestoreCommandName, RestoreCommandConfirm);

            if (questionDialog.ShowDialog() == true)
            {
                var setting = new NngModuleCalibration();
                setting.Id = this.CalibrationInfo.ID;
                // The role follows the same IsMfc choice as the wording: Manufacturer when IsMfc
                // is set, otherwise User, both sent with MethodName.Restore.
                setting.Role = CalibrationInfo.IsMfc
                    ? NngCalibrationRole.Manufacturer
                    : NngCalibrationRole.User;
                var reply = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.Restore, setting).GetNngModel<NngReplyMsg>();
                if (reply.IsOK)
                {
                    // The message joins the command name with the Completed or Failed resource
                    // text through CombineMultiLanguage, and both outcomes use the command name as
                    // the title.
                    InformationDialog dialog = new InformationDialog(RestoreCommandName,
                        CombineMultiLanguage(new List<string>(){RestoreCommandName,rd["Completed"].ToString()} ), true);
                    dialog.ShowDialog();
                }
                else
                {
                    InformationDialog dialog = new InformationDialog(RestoreCommandName,
                        CombineMultiLanguage(new List<string>(){RestoreCommandName,rd["Failed"].ToString()} ), false);
                    dialog.ShowDialog();
                }
            }
        }

        #endregion
    }
}
