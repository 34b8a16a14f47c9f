/*
 * Presents the handwriting cultures that SystemConfig marks available as a single-choice list,
 * pre-selects the culture saved in UserConfig, and on confirmation writes the chosen culture back
 * to UserConfig. InitData builds HandWriteLanguages once in the constructor. ItemSelect clears
 * IsEnable on the other items as the user taps. Confirm saves the first enabled item and closes
 * through Cancel.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using PrinoTo.Configuration;
using PrinoTo.Framework.MVVM;
using PrinoTo.Models;
using PrinoTo.Wpf.Helpers;
using Microsoft.VisualBasic.FileIO;
using ZALVOTRA.MasterStyle;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using CultureInfo = System.Globalization.CultureInfo;
using ZALVOTRA.Helper;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("HandWriteLanguageViewModel")]
    public class HandWriteLanguageViewModel : WindowViewModelBase
    {
        private ObservableCollection<HandWriteCultureInfo> _handWriteLanguages;
        public ObservableCollection<HandWriteCultureInfo> HandWriteLanguages
        {
            get => _handWriteLanguages;
            set => base.SetPropertyValue(ref _handWriteLanguages, value);
        }
        private const int _maxValue = 3;
        private const char _separator = ',';

        public IDelegateCommand ItemSelectCommand { get; private set; }
        public IDelegateCommand ConfirmCommand { get; private set; }
        public HandWriteLanguageViewModel() : base()
        {
            InitData();
            ItemSelectCommand = new DelegateCommand<HandWriteCultureInfo>(ItemSelect);
            ConfirmCommand = new DelegateCommand(Confirm);
        }

        private void Confirm(object obj)
        {
            string result = string.Empty;
            // FirstOrDefault picks the first enabled item in list order. If none is enabled, for
            // example because the saved code matched no available culture, nothing is saved and
            // the window still closes.
            var selected = HandWriteLanguages.FirstOrDefault(p => p.IsEnable);
            if (selected != null)
            {
                // The three fields are copied into a fresh ExHandWriteCultureInfo, and then Save
                // is called on the same UserConfig instance.
                UserConfig.Instance.HandWriteLanguageSelect = new ExHandWriteCultureInfo()
                {
                    IsEnable = selected.IsEnable,
                    CultureCode = selected.CultureCode,
                    CultureName = selected.CultureName
                };
                UserConfig.Instance.Save();
            }
            Cancel();
        }
        private void ItemSelect(HandWriteCultureInfo obj)
        {
            if (obj is not null)
            {
                obj.IsEnable = true;
                // All is used only to walk the sequence and run the setter on each other item. The
                // lambda returns true so enumeration never stops early. Items that share the
                // tapped item's CultureCode keep their current state.
                HandWriteLanguages.Where(p => p.CultureCode != obj.CultureCode).All(p =>
                {
                    p.IsEnable = false;
                    return true;
                });
            }
        }
        private void InitData()
        {
            
            var datas = SystemConfig.Instance.HandWriteCultures;
            // Only cultures flagged IsAvailable become list items, and their starting IsEnable
            // comes straight from SystemConfig.
            datas = datas.Where(p => p.IsAvailable).ToList();
            HandWriteLanguages = new ObservableCollection<HandWriteCultureInfo>();
            for (int i = 0; i < datas.Count; i++)
            {
                HandWriteCultureInfo hw = new HandWriteCultureInfo()
                {
                    CultureCode = datas[i].CultureCode,
                    CultureName = datas[i].CultureName,
                    IsEnable = datas[i].IsEnable,
                    ShortName = datas[i].CultureName.Substring(0,1)
                };
                HandWriteLanguages.Add(hw);
            }

            var select = UserConfig.Instance.HandWriteLanguageSelect;
            if (select is not null)
            {

                // A saved user choice overrides the SystemConfig flags. Every item is cleared
                // first, then only the item whose CultureCode equals the saved one is enabled. If
                // the saved code is no longer available, the list ends with nothing enabled.
                HandWriteLanguages.Where(p => p.IsEnable).ToList().ForEach(p => p.IsEnable = false);
                var firstOne = HandWriteLanguages.FirstOrDefault(p => p.CultureCode == select.CultureCode);
                if (firstOne != null)
                {
                    firstOne.IsEnable = true;
                }
            }
        }
        /// <summary>
        /// Row item for the list. Only IsEnable raises change notification; the other properties
        /// are set once in InitData.
        /// </summary>
        public class HandWriteCultureInfo : ViewModel
        {
            public string CultureCode { get; set; }
            public string CultureName { get; set; }
            public string ShortName { get; set; }
            private bool _isEnable;
            public bool IsEnable
            {
                get => _isEnable;
                set => base.SetPropertyValue(ref _isEnable, value, nameof(IsEnable));
            }
        }
    }
}
