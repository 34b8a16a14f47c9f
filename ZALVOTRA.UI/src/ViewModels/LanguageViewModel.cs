/*
 * Builds the list of UI languages the user can switch between and applies a switch when an item is
 * chosen. ReloadLanguageList runs once in the constructor. It combines the system cultures enabled
 * by Entity.Languages with custom cultures from UserConfig and marks the current language.
 * ItemSelected updates Entity.Language, passes the old and new codes to
 * LanguageHelper.SystemLanguageChange, and refreshes the selection flags on the dispatcher. When
 * the Nng client is initialized, it also sends the new code with SetSystemLanguage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using PrinoTo.Configuration;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.MasterStyle;
using PrinoTo.Windows.Interfaces;
using System.Net.NetworkInformation;
using static NngInteractiveFramework.NngModelDefine;
using ZALVOTRA.Helper;
using Nng;
using MethodName = ZALVOTRA.Common.MethodName;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.Document;
using Selbera.Log;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("LanguageViewModel")]
    public class LanguageViewModel : WindowViewModelBase
    {
        public IDelegateCommand ItemSelectedCommand { get; private set; }
        private List<LanguageInfo> _languageList;
        public List<LanguageInfo> LanguageList
        {
            get { return _languageList; }
            set { SetPropertyValue(ref _languageList, value, "LanguageList"); }
        }
        public LanguageViewModel() : base()
        {
            ReloadLanguageList();
            ItemSelectedCommand = new DelegateCommand<LanguageInfo>(ItemSelected);
        }        
        private void ItemSelected(LanguageInfo obj)
        {
            // Tapping the already selected language does nothing. The previous code is captured
            // before Entity.Language is overwritten, so SystemLanguageChange receives both codes.
            if (!obj.IsSelected)
            {
                obj.IsSelected = true;
                string preLanguage = Entity.Language;
                Entity.Language = obj.Code;

                LanguageHelper.SystemLanguageChange(preLanguage, obj.Code);

                // Recomputes every row's IsSelected from Entity.Language on the dispatcher. The
                // row selected before is cleared, and only rows with the new code stay selected.
                base.DispatcherInvoke(() =>
                {
                    foreach (var l in LanguageList)
                    {
                        l.IsSelected = l.Code == Entity.Language;
                    }
                });

                // By this point the local switch is already done. The request serializes
                // NngLanguage as Json, and the reply is read as an NngReplyMsg.
                if (NngClient.Entity.IsInitialize)
                {
                    NngLanguage nngLanguage = new NngLanguage() { Language = obj.Code };
                    NngCommMsg nngMsg = NngClient.Entity.ReqSendAndyRecv<NngLanguage>(MethodName.SetSystemLanguage, nngLanguage,ZALVOTRA.Common.SerializeType.Json);
                    NngReplyMsg rsp = nngMsg.GetNngModel<NngReplyMsg>();
                    if (!rsp.IsOK)
                    {
                        return;
                    }
                }
            }
        }
        private void ReloadLanguageList()
        {
            string current= Entity.Language;
            // A blank or whitespace Entity.Language falls back to SystemConfig.DefaultCulture,
            // which only decides which row starts selected.
            if (string.IsNullOrWhiteSpace(current))
            {
                current = SystemConfig.Instance.DefaultCulture;
            }
            LanguageList = new List<LanguageInfo>();

            // Keeps the SystemConfig cultures whose SystemCode matches an entry of
            // Entity.Languages, comparing lower-cased values with the entry trimmed. For example,
            // the entry " EN-us " becomes "en-us" and matches SystemCode "en-US". The result
            // follows the order of SystemConfig.Cultures, not Entity.Languages.
            var useLanguages = SystemConfig.Instance.Cultures.Where(o => Entity.Languages.FirstOrDefault(l =>l.ToLower().Trim()==o.SystemCode.ToLower()) != null).ToList();
            foreach (var language in useLanguages)
            {
                LanguageInfo l = new LanguageInfo
                {
                    Code = language.SystemCode,
                    Name = language.Name ?? "",
                    ShortName = string.IsNullOrEmpty(language.Name) ? "" : language.Name.Substring(0,1),
                    IsCustom = false,
                    IsSelected = language.SystemCode == current
                };
                LanguageList.Add(l);
            }
            // Custom cultures from UserConfig are appended after the system ones, flagged IsCustom
            // and identified by CustomCode.
            if (UserConfig.Instance.ExCultureInfos != null)
            {
                var lists = UserConfig.Instance.ExCultureInfos;
                foreach (var language in lists)
                {
                    LanguageInfo l = new LanguageInfo
                    {
                        Code = language.CustomCode,
                        Name = language.Name ?? "",
                        ShortName = string.IsNullOrEmpty(language.Name) ? "" : language.Name.Substring(0, 1),
                        IsCustom = true,
                        IsSelected = language.CustomCode == current
                    };
                    LanguageList.Add(l);
                }
            }
        }

        /// <summary>
        /// Overrides GoBack so that going back closes this window.
        /// </summary>
        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Row item for the list. Only IsSelected raises change notification, so the dispatcher
        /// loop above can update the view.
        /// </summary>
        public class LanguageInfo : ViewModel
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string ShortName { get; set; }
            public bool IsCustom { get; set; }
            private bool _isSelected;
            public bool IsSelected
            {
                get { return _isSelected; }
                set { SetPropertyValue(ref _isSelected, value, "IsSelected"); }
            }
        }
    }
}
