/*
 * Backs a dialog that edits one tare (peel) setting: an on/off flag and a value string that ends
 * in a unit. The window model wraps the Tare object the caller passes in and edits it in place.
 * One command flips the flag, and the other opens a numeric keypad to change the value. Saving
 * closes the window with a true result.
 */
using PrinoTo.Core;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Helper;
using System;
using System.Collections.Generic;

namespace ZALVOTRA.ViewModels
{
    public class PeelViewModel : WindowViewModelMainBase
    {
        private Tare _Tare = new Tare();
        public Tare Tare
        {
            get => _Tare;
            set => SetPropertyValue(ref _Tare, value, () => this.Tare);
        }

        public IDelegateCommand ChangeEnableCommand { get; set; }
        public IDelegateCommand EditPeelValueCommand { get; set; }
        public PeelViewModel(Tare tare)
        {
            ChangeEnableCommand = new DelegateCommand(ChangeEnable);
            EditPeelValueCommand = new DelegateCommand(EditPeelValue);

            this.Tare = tare;
        }

        private void ChangeEnable()
        {
            this.Tare.IsEnable = !this.Tare.IsEnable;
        }

        private void EditPeelValue()
        {
            LanguageResource Res = LanguageHelper.LanguageResource;
            // _PeelUnit is a plain field, so changing it raises no property notification. It is
            // read fresh each time the keypad opens.
            string unit = this.Tare._PeelUnit;
            ValueRangeType valueRangeType = new ValueRangeType(-999999, 999999, unit, true, true);
            // The keypad accepts -999999 to 999999 and starts from the value with the unit removed
            // and trimmed: "100000 kPa" with unit "kPa" opens as "100000". With an empty unit, the
            // whole string is used as it stands.
            var digitalkeyboard = new DigitalKeyboard(CombineMultiLanguage(new List<string>() {Res["Peel"].ToString(),Res["Value"].ToString() }), valueRangeType, (string.IsNullOrEmpty(unit) ? this.Tare.PeelValue : this.Tare.PeelValue.Replace(unit, "")).Trim(), -1);
            if (digitalkeyboard.ShowDialog() == true)
            {
                // The number is stored followed by a space and the unit, which is the form the
                // next edit strips again.
                this.Tare.PeelValue = digitalkeyboard.ReturnValue + " " + unit;
            }
        }

        public override void Save()
        {
            base.Save();
            // The close request runs only after the base save has finished.
            this.RaiseCloseRequest(true);
        }
    }

    public class Tare : SimpleViewModel
    {
        private bool _IsEnable = false;
        public bool IsEnable
        {
            get => _IsEnable;
            set => SetPropertyValue(ref _IsEnable, value, () => this.IsEnable);
        }

        private string _PeelValue = "100000 kPa";
        public string PeelValue
        {
            get => _PeelValue;
            set => SetPropertyValue(ref _PeelValue, value, () => this.PeelValue);
        }

        public string _PeelUnit = string.Empty;
        public Tare()
        {

        }
    }

}
