/*
 * Reads one virtual module by Id, maps its calculate type to a CalculationMethod and builds the
 * displayed formula from the channels that method involves. CurrentCalculationMethod raises no
 * change notification and does not refresh the formula, so UpdateDividValue must be called after
 * it changes. Save writes the chosen method into the module info and sends it, then closes with
 * true or shows a localized failure dialog.
 */
using System.Collections.ObjectModel;
using Nng;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 虚拟通道计算方式: average or difference of the involved channels; DividValue is the resulting
    /// formula as shown, e.g. "(CH1 + CH2) / 2" or "CH1 - CH2". The virtual module's settings are
    /// read from the service, and Save sends the chosen method with them.
    /// </summary>
    public class CalculateTypeViewModel : WindowViewModelBase
    {
        private readonly NngModuleInfo _module;

        /// <summary>
        /// Holds every CalculationMethod value, in declaration order.
        /// </summary>
        public List<CalculationMethod> CalculationMethods { get; } = Enum.GetValues(typeof(CalculationMethod)).Cast<CalculationMethod>().ToList();

        public CalculationMethod CurrentCalculationMethod { get; set; }

        public ObservableCollection<string> InvolvedChannels { get; } = new ObservableCollection<string>();

        private string _dividValue;
        public string DividValue
        {
            get { return _dividValue; }
            set { SetPropertyValue(ref _dividValue, value); }
        }

        public CalculateTypeViewModel(string moduleId)
        {
            var para = new NngSetUpParameters();
            para.Parameters.Add("Id", moduleId);
            // A null reply becomes a placeholder with IsOK false, and a reply the service refused
            // is kept as it is.
            _module = NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleByModuleId, para).GetNngModel<NngModuleInfo>() ?? new NngModuleInfo { IsOK = false };
            // Any calculate type other than Average maps to Subtraction.
            CurrentCalculationMethod = _module.CalculateType == VirtualCHCalculateType.Average ? CalculationMethod.Average : CalculationMethod.Subtraction;
            UpdateDividValue();
        }

        /// <summary>
        /// Recomputes the formula from the calculation method and the channels the virtual module
        /// involves in it.
        /// </summary>
        public void UpdateDividValue()
        {
            // The list is cleared first, so repeated calls do not pile up channels from an earlier
            // method.
            InvolvedChannels.Clear();
            foreach (var channel in CurrentCalculationMethod == CalculationMethod.Average ? _module.InvolvedAverageChannels : _module.InvolvedDiffChannels)
            {
                InvolvedChannels.Add(channel.ToString());
            }
            // Average over CH1, CH2 and CH3 gives "(CH1 + CH2 + CH3) / 3", and difference over CH1
            // and CH2 gives "CH1 - CH2". With no channels the result is "() / 0" or an empty
            // string.
            DividValue = CurrentCalculationMethod == CalculationMethod.Average
                ? $"({string.Join(" + ", InvolvedChannels)}) / {InvolvedChannels.Count}"
                : string.Join(" - ", InvolvedChannels);
        }

        public override async void Save()
        {
            _module.ModuleSettingType = NngModuleSettingType.VirtualCHCalculate;
            _module.CalculateType = CurrentCalculationMethod == CalculationMethod.Average ? VirtualCHCalculateType.Average : VirtualCHCalculateType.Difference;
            // A module that did not load with IsOK true skips the request and goes straight to the
            // failure dialog.
            var reply = _module.IsOK ? NngClient.Entity.ReqSendAndyRecv(MethodName.SetModuleInfo, _module).GetNngModel<NngModuleInfo>() : _module;
            if (reply != null && reply.IsOK)
            {
                RaiseCloseRequest(true);
                return;
            }
            var rd = LanguageHelper.LanguageResource;
            await PrinoToMessageDialog.ShowDialogError(this, CombineMultiLanguage(new List<string> { rd["Save"], rd["Failed"] }), rd["Tip"]);
        }
    }
}
