/*
 * Converts one reference pressure into several other units and shows the results in two lists of
 * up to five entries each. One entry is the base: its unit and value are the reference, and every
 * other entry's value comes from the Nng converter and is rounded to the chosen number of
 * decimals. The unit list, base unit id, base value and decimals are kept in UserConfig and saved
 * after each change, so the constructor can rebuild the same screen. If nothing is saved yet, it
 * asks the Nng module for the units and makes the first one the base with value 1. Editing an
 * entry's value makes that entry the new base, choosing a new unit for an entry recalculates it,
 * and picking a new decimal count recalculates the lists.
 */
using PrinoTo.Configuration;
using PrinoTo.Core;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Wpf.Helpers;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.Models;
using ZALVOTRA.MasterStyle;
using Nng;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ZALVOTRA.ViewModels
{
    public class PressureUnitConvertViewModel : WindowViewModelBase
    {

        /// <summary>
        /// UI ??????????????????????????? 
        /// </summary>
        private const int PressureUnitInfoListCount = 5;
        /// <summary>
        /// List1???????????????
        /// </summary>
        private ObservableCollection<PressureUnitConvertInfo> _PressureUnitInfoList1;
        public ObservableCollection<PressureUnitConvertInfo> PressureUnitInfoList1
        {
            get => _PressureUnitInfoList1;
            set => SetPropertyValue(ref _PressureUnitInfoList1, value, () => PressureUnitInfoList1);
        }

        /// <summary>
        /// List2???????????????
        /// </summary>
        private ObservableCollection<PressureUnitConvertInfo> _PressureUnitInfoList2;
        public ObservableCollection<PressureUnitConvertInfo> PressureUnitInfoList2
        {
            get => _PressureUnitInfoList2;
            set => SetPropertyValue(ref _PressureUnitInfoList2, value, () => PressureUnitInfoList2);
        }

        //???????????????????????????????????????
        public PressureUnitConvertInfo BasePressureUnitInfo;

        //??????????????????
        private int _PressureUnitDecimal;
        public int PressureUnitDecimal
        {
            get => _PressureUnitDecimal;
            set => SetPropertyValue(ref _PressureUnitDecimal, value, () => PressureUnitDecimal);
        }

        //???? ??????
        private ObservableCollection<PressureDecimalsInfo> _PressureDecimalsList;
        public ObservableCollection<PressureDecimalsInfo> PressureDecimalsList
        {
            get => _PressureDecimalsList;
            set => SetPropertyValue(ref _PressureDecimalsList, value, () => PressureDecimalsList);
        }

        //??????????????????
        private PressureDecimalsInfo _CurrentPressureDecimals;
        /// <summary>
        /// The setter expects a non-null selection. Order matters: RefreshPressureDecimals updates
        /// PressureUnitDecimal first, so the recalculation that follows rounds with the new count.
        /// </summary>
        public PressureDecimalsInfo CurrentPressureDecimals
        {
            get => _CurrentPressureDecimals;
            set
            {
                SetPropertyValue(ref _CurrentPressureDecimals, value, () => CurrentPressureDecimals);
                RefreshPressureDecimals();

                PressureUnitDecimalSelectChange();
            }
        }

        /// <summary>
        /// ???????????????????????????
        /// </summary>
        public IDelegateCommand ChangeUnitConvertValueCommand { get; set; }

        /// <summary>
        /// ???????????????????????????
        /// </summary>
        public IDelegateCommand ChangeUnitConvertCommand { get; set; }

        /// <summary>
        /// The lists are created empty before initialisation, because InitPressureUnitInfoList adds
        /// to them and then replaces them. CurrentPressureDecimals is not set here, so building the
        /// screen does not trigger its setter.
        /// </summary>
        public PressureUnitConvertViewModel()
        {
            ChangeUnitConvertCommand = new DelegateCommand<PressureUnitConvertInfo>(ChangeUnitConvert);
            ChangeUnitConvertValueCommand = new DelegateCommand<PressureUnitConvertInfo>(ChangeUnitConvertValue);

            this.PressureUnitInfoList1 = new ObservableCollection<PressureUnitConvertInfo>();
            this.PressureUnitInfoList2 = new ObservableCollection<PressureUnitConvertInfo>();

            // Read before the lists are built, since InitPressureUnitInfoList rounds converted
            // values with it.
            PressureUnitDecimal = UserConfig.Instance.PressureUnitDecimal;
            // Offers 0 to 6 decimals and marks the saved count as selected. A saved count outside
            // 0..6 leaves no option selected.
            PressureDecimalsList = new ObservableCollection<PressureDecimalsInfo>()
            {
                new PressureDecimalsInfo() { Decimals = 0,DecimalsExample="0",IsSelected=PressureUnitDecimal == 0},//
               new PressureDecimalsInfo(){Decimals = 1,DecimalsExample="0.0",IsSelected=PressureUnitDecimal == 1},//
               new PressureDecimalsInfo(){Decimals = 2,DecimalsExample="0.00",IsSelected=PressureUnitDecimal == 2},//
               new PressureDecimalsInfo(){Decimals = 3,DecimalsExample="0.000",IsSelected=PressureUnitDecimal == 3},//
               new PressureDecimalsInfo(){Decimals = 4,DecimalsExample="0.0000",IsSelected=PressureUnitDecimal == 4},//
               new PressureDecimalsInfo(){Decimals = 5,DecimalsExample="0.00000",IsSelected=PressureUnitDecimal == 5},//
               new PressureDecimalsInfo(){Decimals = 6,DecimalsExample="0.000000",IsSelected=PressureUnitDecimal == 6},//
            };

            //??????????????????0.00000,1.0000 kPa ??? 
            if ((UserConfig.Instance.BaseUnitId == -1 || UserConfig.Instance.PressureUnitConvertInfos == null) ||
                UserConfig.Instance.PressureUnitConvertInfos.Count == 0)
            {
                // Saved state counts as missing if BaseUnitId is -1 or the saved unit list is null
                // or empty. If this call fails or returns no units, both lists stay empty and
                // BasePressureUnitInfo stays null.
                var pressureUnit = NngModule.GetPressureUnits("");//??????????????????????????????
                if (pressureUnit.IsOK)
                {
                    if (pressureUnit.Units.Count > 0)
                    {
                        // The first unit returned becomes the base with value 1, so every other
                        // entry shows what 1 of that unit equals.
                        InitPressureUnitInfoList(pressureUnit.Units, pressureUnit.Units[0].Id, 1);

                        UserConfig.Instance.BaseUnitId = pressureUnit.Units[0].Id;
                        UserConfig.Instance.ConvertPressureFactor = 1.00000;
                        UserConfig.Instance.PressureUnitConvertInfos = pressureUnit.Units;
                        UserConfig.Instance.Save();
                    }
                }
            }
            else
            {
                var units = UserConfig.Instance.PressureUnitConvertInfos;
                // The saved base id and value rebuild the same reference. The saved unit list also
                // fixes the order of entries across the two lists.
                InitPressureUnitInfoList(units, UserConfig.Instance.BaseUnitId, UserConfig.Instance.ConvertPressureFactor);
            }
        }
        /// <summary>
        /// ???????????????????????????
        /// </summary>
        private void RefreshPressureDecimals()
        {
            // Exactly one option ends up selected, the one whose Decimals matches the new choice.
            // The choice is then saved straight away.
            for (int i = 0; i < this.PressureDecimalsList.Count; i++)
            {
                if (PressureDecimalsList[i].Decimals == CurrentPressureDecimals.Decimals)
                {
                    PressureDecimalsList[i].IsSelected = true;
                }
                else
                {
                    PressureDecimalsList[i].IsSelected = false;
                }
            }
            PressureUnitDecimal = CurrentPressureDecimals.Decimals;
            UserConfig.Instance.PressureUnitDecimal = PressureUnitDecimal;
            UserConfig.Instance.Save();
        }
        /// <summary>
        /// ?????????????????????
        /// </summary>
        /// <param name="PUnits">??????????????????</param>
        /// <param name="baseUnitId">??????????????????ID</param>
        /// <param name="convertFactor">??????????????????</param>
        private void InitPressureUnitInfoList(List<NngUnit> PUnits, int baseUnitId, double convertFactor)
        {
            // The base name comes from the unit whose id matches. If no unit has that id, the name
            // is empty, but the base still serves as the reference.
            BasePressureUnitInfo = new PressureUnitConvertInfo()
            {
                ConvertPressureUnit = PUnits.FirstOrDefault(p => p.Id == baseUnitId) == null ? string.Empty : PUnits.FirstOrDefault(p => p.Id == baseUnitId).Name,
                ConvertPressureUnitId = baseUnitId,
                ConvertPressureValue = convertFactor,
                IsSelected = true
            };

            // Indices 0 to 4 go to List1 and 5 to 9 go to List2, and the loop stops at index 10.
            // With twelve units and the base at index 2, List1 is A, B, base, D, E, List2 is F to
            // J, and K and L are not shown.
            for (int i = 0; i < PUnits.Count; i++)
            {

                if (i < PressureUnitInfoListCount)
                {
                    //??????????????????????????????????????????????????????????????????
                    if (PUnits[i].Id == BasePressureUnitInfo.ConvertPressureUnitId &&
                    PressureUnitInfoList1.FirstOrDefault(p => p.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId) == null)
                    {
                        // The base object itself is placed in the list, not a copy, and only at
                        // its first matching position. A later unit with the same id gets a plain
                        // entry. If the base id is not among the first ten units, no entry is the
                        // base.
                        PressureUnitInfoList1.Add(BasePressureUnitInfo);
                    }
                    else
                    {
                        PressureUnitInfoList1.Add(new PressureUnitConvertInfo()
                        {
                            ConvertPressureUnit = PUnits[i].Name,
                            ConvertPressureUnitId = PUnits[i].Id,
                            IsSelected = false
                        });
                    }
                }
                else if (i < PressureUnitInfoListCount * 2)
                {
                    //??????????????????????????????????????????????????????????????????
                    if (PUnits[i].Id == BasePressureUnitInfo.ConvertPressureUnitId &&
                     PressureUnitInfoList1.FirstOrDefault(p => p.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId) == null &&
                     PressureUnitInfoList2.FirstOrDefault(p => p.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId) == null)
                    {
                        PressureUnitInfoList2.Add(BasePressureUnitInfo);
                    }
                    else
                    {
                        PressureUnitInfoList2.Add(new PressureUnitConvertInfo()
                        {
                            ConvertPressureUnit = PUnits[i].Name,
                            ConvertPressureUnitId = PUnits[i].Id,
                            IsSelected = false
                        });
                    }
                }
                else
                {
                    break;
                }
            }

            //?????????UI??????????????????????????????
            PressureUnitInfoList1 = new ObservableCollection<PressureUnitConvertInfo>(GetPressureUnitConverts(PressureUnitInfoList1.ToList(), BasePressureUnitInfo, PressureUnitDecimal));
            // Each list is converted in one batch and replaced through its property setter, so
            // bound views receive a change notification. The base entry is in the batch too, so
            // its value and name are also overwritten by the converter's result.
            PressureUnitInfoList2 = new ObservableCollection<PressureUnitConvertInfo>(GetPressureUnitConverts(PressureUnitInfoList2.ToList(), BasePressureUnitInfo, PressureUnitDecimal));
        }
        /// <summary>
        /// ?????????????????????
        /// </summary>
        /// <param name="pressureValue">??????????????????????????????</param>
        private void UpdatePressureUnitInfoList(PressureUnitConvertInfo pressureValue)
        {
            // Nothing is recalculated when no base exists, for example when the unit query in the
            // constructor returned nothing.
            if (BasePressureUnitInfo == null)
                return;
            // When the base itself changed (new value, new unit or new decimals), every other
            // entry in both lists is recalculated against it and deselected. Any other entry
            // recalculates only itself.
            if (pressureValue == BasePressureUnitInfo)
            {
                var convertRequest = new NngPUnitConverter();
                convertRequest.RefUnit = new NngConvertPUnitInfo();
                convertRequest.RefUnit.Coefficient = BasePressureUnitInfo.ConvertPressureValue;
                convertRequest.RefUnit.UnitId = BasePressureUnitInfo.ConvertPressureUnitId;
                convertRequest.Units = new List<NngConvertPUnitInfo>();

                foreach (PressureUnitConvertInfo item in PressureUnitInfoList1)//??????UI?????????????????????
                {
                    if (!item.Equals(pressureValue))
                    {
                        double value;
                        // One converter call per entry. The reference value is sent rounded to the
                        // default six decimals, and the result is rounded to the display decimals.
                        value = GetPressureUnitConvertValue(item.ConvertPressureUnitId, pressureValue);
                        item.ConvertPressureValue = Math.Round(value, PressureUnitDecimal);
                        item.IsSelected = false;
                    }
                    else
                        item.ConvertPressureValue = BasePressureUnitInfo.ConvertPressureValue;
                }

                foreach (PressureUnitConvertInfo item in PressureUnitInfoList2)//??????UI????????????????????????
                {
                    if (!item.Equals(pressureValue))
                    {
                        double value;
                        value = GetPressureUnitConvertValue(item.ConvertPressureUnitId, pressureValue);
                        item.ConvertPressureValue = Math.Round(value, PressureUnitDecimal);
                        item.IsSelected = false;
                    }
                    else
                        item.ConvertPressureValue = BasePressureUnitInfo.ConvertPressureValue;
                }
            }
            else
            {
                double value;
                // Only the edited entry is converted, from the current base, and the other entries
                // keep their values.
                value = GetPressureUnitConvertValue(pressureValue.ConvertPressureUnitId, BasePressureUnitInfo);
                pressureValue.ConvertPressureValue = Math.Round(value, PressureUnitDecimal);
            }
        }
        /// <summary>
        /// ???????????????
        /// </summary>
        /// <param name="pressureUnitID">???????????????ID</param>
        /// <param name="baseUnitConvertInfo">???????????????ID</param>
        /// <param name="decimals">?????????????????????</param>
        /// <returns></returns>
        private double GetPressureUnitConvertValue(int pressureUnitID, PressureUnitConvertInfo baseUnitConvertInfo, int decimals = 6)
        {

            // Builds a request with the base unit as the reference and one target unit, then lets
            // the converter fill in the target's coefficient. For example, a base value of
            // 1.2345678 is sent as 1.234568 when decimals is 6.
            NngPUnitConverter convertRequest = new NngPUnitConverter();
            convertRequest.Units = new List<NngConvertPUnitInfo>();
            convertRequest.RefUnit = new NngConvertPUnitInfo() { UnitId = baseUnitConvertInfo.ConvertPressureUnitId, Coefficient = Math.Round(baseUnitConvertInfo.ConvertPressureValue, decimals) };

            convertRequest.Units.Add(new NngConvertPUnitInfo() { UnitId = pressureUnitID });
            NngModule.GetNngPUnitConverters(ref convertRequest);

            // If the converter returns no units, the result is NaN, and Math.Round at the callers
            // keeps it NaN.
            return convertRequest != null && convertRequest.Units.Count > 0 ? (convertRequest.Units.First().Coefficient) : double.NaN;
        }
        /// <summary>
        /// ??????????????????
        /// </summary>
        /// <param name="pressureUnitConvertInfos">???????????????</param>
        /// <param name="baseUnitConvertInfo">????????????????????????</param>
        /// <param name="decimals">???????????????</param>
        /// <returns></returns>
        public static List<PressureUnitConvertInfo> GetPressureUnitConverts(List<PressureUnitConvertInfo> pressureUnitConvertInfos, PressureUnitConvertInfo baseUnitConvertInfo, int decimals = 6)
        {
            if (pressureUnitConvertInfos != null && baseUnitConvertInfo != null)
            {
                // Unlike the single-unit call, the reference value is sent without rounding. One
                // converter call handles every entry.
                NngPUnitConverter convertRequest = new NngPUnitConverter();
                convertRequest.Units = new List<NngConvertPUnitInfo>();
                convertRequest.RefUnit = new NngConvertPUnitInfo()
                {
                    UnitId = baseUnitConvertInfo.ConvertPressureUnitId,
                    Coefficient = baseUnitConvertInfo.ConvertPressureValue
                };

                for (int i = 0; i < pressureUnitConvertInfos.Count; i++)
                {
                    convertRequest.Units.Add(new NngConvertPUnitInfo()
                    {
                        UnitId = pressureUnitConvertInfos[i].ConvertPressureUnitId
                    });
                }

                NngModule.GetNngPUnitConverters(ref convertRequest);

                if (convertRequest.Units != null && convertRequest.Units.Count > 0)
                {
                    foreach (var pressureUnit in pressureUnitConvertInfos)
                    {
                        // Results are matched to entries by unit id, and the first match wins, so
                        // two entries with the same unit get the same value. An entry with no
                        // match keeps its old value and name.
                        var index = convertRequest.Units.FindIndex(t => t.UnitId == pressureUnit.ConvertPressureUnitId);
                        if (index != -1)
                        {
                            // Both the value and the display name come from the converter, so
                            // names in the list follow what it returns.
                            pressureUnit.ConvertPressureValue = Math.Round(convertRequest.Units[index].Coefficient, decimals);
                            pressureUnit.ConvertPressureUnit = convertRequest.Units[index].UnitName;
                        }
                    }
                }
                // The entries are changed in place, and the same list is returned. Null is
                // returned only when either argument is null.
                return pressureUnitConvertInfos;
            }
            return null;
        }
        /// <summary>
        /// ???????????????????????????
        /// </summary>
        /// <param name="pressureValue">?????????????????????????????? </param>
        private void ChangeUnitConvertValue(PressureUnitConvertInfo pressureValue)
        {
            string unit = "";
            // The keypad allows 0 to 10000 with no unit label. It starts from the entry's current
            // value and uses the chosen decimal count.
            ValueRangeType valueRangeType = new ValueRangeType(0, 10000, unit, true, true);

            var digitalkeyboard = new DigitalKeyboard("", valueRangeType, pressureValue.ConvertPressureValue.ToString(), PressureUnitDecimal);
            pressureValue.IsSelected = true;
            // double.Parse reads the keypad text with the current culture's number format.
            if (digitalkeyboard.ShowDialog() == true)
            {
                pressureValue.ConvertPressureValue = double.Parse(digitalkeyboard.ReturnValue);
            }
            // This runs whether the keypad was confirmed or cancelled. Either way the entry
            // becomes the base, its value is saved as the factor, and the lists are recalculated
            // from it. For example, typing 2 on a bar entry saves the bar id with factor 2, and
            // every other entry then shows the value of 2 bar.
            this.BasePressureUnitInfo = pressureValue;
            //????????????
            UserConfig.Instance.BaseUnitId = pressureValue.ConvertPressureUnitId;
            UserConfig.Instance.ConvertPressureFactor = pressureValue.ConvertPressureValue;
            UserConfig.Instance.Save();

            // The entry is now the base, so the full recalculation of both lists runs.
            UpdatePressureUnitInfoList(pressureValue);
        }
        /// <summary>
        /// ???????????????????????????
        /// </summary>
        /// <param name="pressureValue">???????????????????????????</param>
        private void ChangeUnitConvert(PressureUnitConvertInfo pressureValue)
        {
            // The picker opens on the entry's current unit and allows custom units to be added.
            var unitViewModel = new SelectUnitViewModel(pressureValue.ConvertPressureUnit.ToString(), "", MethodName.GetPUnits, pressureValue.ConvertPressureUnitId);
            unitViewModel.IsShowCustomUnitButton = true;
            if (_uiVisualizer.ShowDialog("SelectUnitWindow", unitViewModel) == true)
            {
                pressureValue.ConvertPressureUnit = unitViewModel.SelectUnit;
                pressureValue.ConvertPressureUnitId = unitViewModel.SelectUnitID;

                #region ??????????????????List
                // The saved unit list is rebuilt from both lists in display order, List1 then
                // List2, so the next constructor restores the same placement of up to ten units.
                List<NngUnit> nngUnits = new List<NngUnit>();
                foreach (var unitInfo in _PressureUnitInfoList1)
                {
                    NngUnit nngUnit = new NngUnit()
                    {
                        Id = unitInfo.ConvertPressureUnitId,
                        Name = unitInfo.ConvertPressureUnit
                    };
                    nngUnits.Add(nngUnit);
                }
                foreach (var unitInfo in _PressureUnitInfoList2)
                {
                    NngUnit nngUnit = new NngUnit()
                    {
                        Id = unitInfo.ConvertPressureUnitId,
                        Name = unitInfo.ConvertPressureUnit
                    };
                    nngUnits.Add(nngUnit);
                }

                //?????????????????????????????????
                if (pressureValue.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId)
                {
                    // When the edited entry is the base, its id has just changed, so the condition
                    // holds and the saved base id follows the new unit. The saved factor does not
                    // change, so the same number now stands for the new unit.
                    UserConfig.Instance.BaseUnitId = pressureValue.ConvertPressureUnitId;
                }

                UserConfig.Instance.PressureUnitConvertInfos = nngUnits;
                UserConfig.Instance.Save();
                #endregion
                // For the base entry, every other entry is recalculated against the same number in
                // the new unit. For any other entry, only that entry is converted into its new
                // unit.
                UpdatePressureUnitInfoList(pressureValue);
            }
        }

        /// <summary>
        /// ???????????????,??????????????????
        /// </summary>
        private void PressureUnitDecimalSelectChange()
        {
            // The base is passed in so that the full recalculation runs with the new rounding.
            UpdatePressureUnitInfoList(BasePressureUnitInfo);
        }

        public override void SystemSettings()
        {
            //load system setting
            List<ModuleInfo> list = SystemSettingsHelper.GetModuleInfos();
            SystemSettingViewModel viewModel = new SystemSettingViewModel(list, true, null);
            // The settings dialog is shown, and nothing here depends on its result.
            if (_uiVisualizer.ShowDialog("SystemSettingWindow", viewModel) == true)
            {
            }
        }
    }
}
