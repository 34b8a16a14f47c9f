using System.Collections.ObjectModel;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 虚拟通道计算方式: average or difference of the involved channels; DividValue is the resulting
    /// formula as shown, e.g. "(CH1 + CH2) / 2" or "CH1 - CH2".
    /// </summary>
    public class CalculateTypeViewModel : WindowViewModelBase
    {
        public CalculationMethod CurrentCalculationMethod { get; set; }

        public ObservableCollection<string> InvolvedChannels { get; } = new ObservableCollection<string>();

        private string _dividValue;
        public string DividValue
        {
            get { return _dividValue; }
            set { SetPropertyValue(ref _dividValue, value); }
        }

        /// <summary>
        /// Recomputes the formula from the calculation method and the involved channels.
        /// </summary>
        public void UpdateDividValue()
        {
            DividValue = CurrentCalculationMethod == CalculationMethod.Average
                ? $"({string.Join(" + ", InvolvedChannels)}) / {InvolvedChannels.Count}"
                : string.Join(" - ", InvolvedChannels);
        }
    }
}
