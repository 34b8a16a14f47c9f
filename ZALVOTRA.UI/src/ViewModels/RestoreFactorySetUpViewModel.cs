/*
 * Offers two confirmation-guarded resets of the system, each sent as a SystemReset request over
 * the Nng client. Each command asks for confirmation on the UI thread, runs the blocking request
 * inside a thread-pool task, then sends the result dialog back to the UI thread through
 * DispatcherInvoke. The two paths differ only in the Role placed in the request (User or Engineer)
 * and in the resource keys used for the dialog titles. IsRoleUser is fixed from the role given at
 * construction and is exposed with change notification for binding.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;
using Selbera.Log;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("RestoreFactorySetUpViewModel")]
    public class RestoreFactorySetUpViewModel: WindowViewModelBase
    {
        #region [private member].
        /// <summary>
        /// Backing field for IsRoleUser; it is written only through the property setter, so
        /// SetPropertyValue can raise the change notification.
        /// </summary>
        private bool _IsRoleUser;

        #endregion

        #region [public property].

        public IDelegateCommand RestoreSetUpDeleteDataCommand { get; private set; }

        public IDelegateCommand RestoreSetUpCommand { get; private set; }

        /// <summary>
        /// True为用户
        /// false 为工程师及其以上
        /// </summary>
        public bool IsRoleUser
        {
            get => _IsRoleUser;
            set => SetPropertyValue(ref _IsRoleUser, value, ()=>IsRoleUser);
        }

        #endregion


        public RestoreFactorySetUpViewModel(PasswordRole role)
        {
            // Only PasswordRole.User gives true; every other role, Engineer included, gives false.
            this.IsRoleUser = role == PasswordRole.User;

            this.RestoreSetUpDeleteDataCommand = new DelegateCommand(this.RestoreSetUpDeleteData);

            this.RestoreSetUpCommand = new DelegateCommand(this.RestoreSetUp);
        }

        #region private methods.

        /// <summary>
        /// Settings-only reset: the request carries Role = User, while RestoreSetUpDeleteData sends
        /// the same request with the Engineer role.
        /// </summary>
        private async void RestoreSetUp(object obj)
        {
            var rd = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(rd["RSettingsOnly"].ToString(), rd["IsWantToRestore"].ToString());
            bool? result = questionDialog.ShowDialog();
            if (result.Value)
            {
                // The request-reply call blocks, so it runs off the UI thread; awaiting the task
                // hands control back to the dispatcher while the reply is pending.
                await Task.Run(async () =>
                {
                    var restore = new NngSystemReset 
                    {
                        Role = PasswordRole.User,
                    };
                    // The raw reply is read as an NngReplyMsg, and its IsOK flag alone picks the
                    // success or failure branch.
                    var response = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SystemReset, restore).GetNngModel<NngReplyMsg>(); 

                    if (response.IsOK)
                    {
                        // Dialogs are WPF windows and must be created on the UI thread, so both
                        // outcomes leave the task through DispatcherInvoke.
                        this.DispatcherInvoke(() =>
                        {
                            InformationDialog dialog = new InformationDialog(rd["RSettingsOnly"].ToString(), rd["ResetIsDone"].ToString(), true );
                            dialog.ShowDialog();
                        });
                    }
                    else
                    {
                        // The reply's Msg text is logged before the failure dialog is shown, since
                        // the dialog itself shows only the generic failed text.
                        LogHelper.Warn(response.Msg);

                        this.DispatcherInvoke(() =>
                        {
                           InformationDialog dialog = new InformationDialog(rd["Tip"].ToString(), rd["Failed"].ToString(), false);
                           dialog.ShowDialog();;
                        });
                    }
                });
            }
            
        }

        /// <summary>
        /// 恢复设置和数据
        /// </summary>
        public async void RestoreSetUpDeleteData()
        {
            var rd = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(rd["RSettingsAndData"].ToString(), rd["IsWantToRestore"].ToString());
            bool? result = questionDialog.ShowDialog();
            if (result.Value)
            {
                await Task.Run(async () =>
                {
                    // Same flow as RestoreSetUp except that the request carries the Engineer role
                    // and the dialogs use the settings-and-data title.
                    var restore = new NngSystemReset 
                    {
                        Role = PasswordRole.Engineer,
                    };
                    var response = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SystemReset, restore).GetNngModel<NngReplyMsg>(); 

                    if (response.IsOK)
                    {
                        this.DispatcherInvoke(() =>
                        {
                            InformationDialog dialog = new InformationDialog(rd["RSettingsAndData"].ToString(), rd["ResetIsDone"].ToString() , true);
                            dialog.ShowDialog();
                        });
                    }
                    else
                    {
                        LogHelper.Warn(response.Msg);

                        this.DispatcherInvoke(() =>
                        {
                            InformationDialog dialog = new InformationDialog(rd["Tip"].ToString(), rd["Failed"].ToString(), true);
                            dialog.ShowDialog();
                        });
                    }
                });
            }
        }
        #endregion

    }
}
