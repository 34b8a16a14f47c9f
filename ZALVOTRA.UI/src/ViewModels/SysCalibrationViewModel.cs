 /*
  * Loads the list of calibratable modules from the Nng service and opens the calibration command
  * list for a chosen module. The constructor stores the IsMFC flag and loads the list
  * synchronously, and each load replaces SysCalibrationInfoInfoList with freshly built
  * SysCalModuleInfo items sorted by channel number. Choosing a module stamps IsMFC onto its info
  * and refuses non-pressure modules that have no calibration support. Any other module gets the
  * command list shown modally, and the list is reloaded when that window closes.
  */
 using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PrinoTo.Configuration;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.Views;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("SysCalibrationViewModel")]
    public class SysCalibrationViewModel : WindowViewModelBase
    {
        #region [private member].
        private bool _IsMFC;
        private ObservableCollection<SysCalModuleInfo> _SysCalibrationInfoList;
        #endregion


        #region [public].

        public IDelegateCommand ModuleCalibrationCommand { get; set; }
        #endregion

        #region [public property].


        /// <summary>
        /// Plain field property with no change notification; ModuleCalibration copies it onto each
        /// module info rather than relying on a binding.
        /// </summary>
        public bool IsMFC
        {
            get => _IsMFC;
            set => _IsMFC = value;
        }


        public ObservableCollection<SysCalModuleInfo> SysCalibrationInfoInfoList
        {
            get { return _SysCalibrationInfoList; }
            set { SetPropertyValue(ref _SysCalibrationInfoList, value, ()=>SysCalibrationInfoInfoList); }
        }

        #endregion
        #region [pubilc method].

        public SysCalibrationViewModel(bool isMFC)
        {
            IsMFC = isMFC;
            this.ModuleCalibrationCommand = new DelegateCommand<SysCalModuleInfo>(ModuleCalibration);

            InitModuleInfo();
        }

        private void InitModuleInfo()
        {
            // The request goes out with JSON serialization and an empty object as payload; a null
            // response leaves the current list untouched.
            var moduleCollectionResponse = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.InitModules, new object(), SerializeType.Json);

            if (moduleCollectionResponse != null)
            {
                // The low four bits of Flag give the reply's serialization type, and the higher
                // bits are ignored; for example, a Flag of 0x23 gives 3 here.
                SerializeType serializeType = (SerializeType)(moduleCollectionResponse.Flag & 15);
                var module = CommonMethod.DeserializeByType<NngModuleInfos>(serializeType, moduleCollectionResponse.Payload);

                // If deserialization yields null, the collection is not replaced and the sort
                // below works on the previous list, if there is one.
                if (module !=null)
                {
                    // A new collection replaces the old one, and the setter raises change
                    // notification so bound views switch to it.
                    this.SysCalibrationInfoInfoList = new ObservableCollection<SysCalModuleInfo>();

                    for (int i = 0; i < module.Infos.Count; i++)
                    {
              

                        // The range texts of all functional items are joined with commas, so two
                        // items with texts A and B give "A,B".
                        IEnumerable<string> measureLimit = module.Infos[i].Channel.FunctionalItems.Select(funcs => funcs.Range.RangeText);

                        // Pressure modules take their limits from the channel's union range in
                        // channel pressure units; other modules take LRV and URV from the first
                        // functional item.
                        double lowrange = (module.Infos[i].MType == ModuleType.Pressure)
                                    ? module.Infos[i].Channel.UnionRange.OriginalLRV_ChannelPUnit
                                    : module.Infos[i].Channel.FunctionalItems.FirstOrDefault().Range.LRV;
                        double highrange = (module.Infos[i].MType == ModuleType.Pressure)
                                    ? module.Infos[i].Channel.UnionRange.OriginalURV_ChannelPUnit
                                    : module.Infos[i].Channel.FunctionalItems.FirstOrDefault().Range.URV;

                        // Unit comes from the functional item at Channel.selectIndex while PType
                        // comes from the first item, so on channels with several items the two can
                        // come from different items.
                        this.SysCalibrationInfoInfoList.Add(new SysCalModuleInfo
                        {
                            SysCalMeasureLimit = string.Join(",",measureLimit),
                            LowLimit = lowrange,
                            HighLimit = highrange,
                            SysCalMeasureMark = GetMeasureMark(module.Infos[i].MType, module.Infos[i].Name),
                            ID = module.Infos[i].Id,
                            CalModuleType = module.Infos[i].MType,
                            Unit = module.Infos[i].Channel.FunctionalItems[module.Infos[i].Channel.selectIndex].Range.OriginalUnitText,
                            IsUserCalibrationSupport = module.Infos[i].IsUserCalibrationSupport,
                            IsFactoryCalibrationSupport = module.Infos[i].IsFactoryCalibrationSupport,
                            IsMultiRange = module.Infos[i].IsMultiRange,
                            PType = module.Infos[i].Channel.FunctionalItems.FirstOrDefault().Range.PType

                        });
                    }
                }



                // The sort key is the mark name with leading P, _, C, H and T characters trimmed,
                // then parsed as an integer: P_CH3 gives 3 and TH_CH1 gives 1. OrderBy is stable,
                // so a pressure module and a temperature module on the same channel keep their
                // loaded order.
                if (this.SysCalibrationInfoInfoList != null)
                    this.SysCalibrationInfoInfoList = new ObservableCollection<SysCalModuleInfo>(this.SysCalibrationInfoInfoList.OrderBy(moduleInfo => int.Parse(moduleInfo.SysCalMeasureMark.ToString().TrimStart(new char[] { 'P', '_', 'C', 'H', 'T' }))));
            }
        }

        /// <summary>
        /// 获取标识
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="moduleNamme"></param>
        /// <returns></returns>
        private MeasureMark GetMeasureMark(ModuleType moduleType, string moduleNamme)
        {
            // Unknown and electrical modules, and any name other than CH1 to CH5, fall back to
            // P_CH1; String.Equals compares ordinally and case-sensitively, so "ch1" also falls
            // back.
            MeasureMark mark = MeasureMark.P_CH1;
            switch (moduleType)
            {
                case ModuleType.Unkown:
                    break;
                case ModuleType.Electrical:
                    break;
                case ModuleType.Pressure:
                    if (String.Equals(moduleNamme,"CH1"))
                        mark = MeasureMark.P_CH1;
                    else if (String.Equals(moduleNamme, "CH2"))
                        mark = MeasureMark.P_CH2;
                    else if (string.Equals(moduleNamme, "CH3"))
                        mark = MeasureMark.P_CH3;
                    else if (string.Equals(moduleNamme, "CH4"))
                        mark = MeasureMark.P_CH4;
                    else if (string.Equals(moduleNamme, "CH5"))
                        mark = MeasureMark.P_CH5;
                    break;
                case ModuleType.Temperature:
                // Humidity modules share the TH_ marks with temperature modules.
                case ModuleType.Humidity:
                    if (String.Equals(moduleNamme, "CH1"))
                        mark = MeasureMark.TH_CH1;
                    else if (String.Equals(moduleNamme, "CH2"))
                        mark = MeasureMark.TH_CH2;
                    else if (String.Equals(moduleNamme, "CH3"))
                        mark = MeasureMark.TH_CH3;
                    else if (String.Equals(moduleNamme, "CH4"))
                        mark = MeasureMark.TH_CH4;
                    else if (String.Equals(moduleNamme, "CH5"))
                        mark = MeasureMark.TH_CH5;
                    break;
                default:
                    break;
            }
            return mark;
        }

        private void ModuleCalibration(SysCalModuleInfo calInfo)
        {
            // Set on every call, because InitModuleInfo rebuilds the items without this flag.
            calInfo.IsMfc = IsMFC;


            // Pressure modules always reach the command list even with both support flags false;
            // in that case the command list computes IsCalibrationEnable as false.
            if (calInfo.CalModuleType != ModuleType.Pressure && !calInfo.IsFactoryCalibrationSupport && !calInfo.IsUserCalibrationSupport)
            {
                // The error tone plays only when the user configuration enables prompt tones, but
                // the not-supported dialog is shown either way.
                if (UserConfig.Instance.IsEnablePromptTone)
                {
                    SoundHelper.PlayErrorAudio();
                }

                var rd = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(rd["Tip"], rd["NotSupportCalibration"], false);
                dialog.ShowDialog();
                return;
            }
            else
            {
               var viewModel = new SysCalCommandListViewModel(calInfo);
               this._uiVisualizer.ShowDialog("SysCalCommandListWindow", viewModel);

                // The reload runs after the modal window closes, so the limits and marks reflect
                // any restore or zero cancel; it replaces the whole collection, including the
                // calInfo instance passed in.
                InitModuleInfo();
            }
        }


        #endregion

    }
}
