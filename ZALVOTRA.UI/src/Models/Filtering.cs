using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// 滤波 settings of a channel card. FilterSamplingTime is display text such as "5 s".
    /// </summary>
    public class Filtering : SimpleViewModel
    {
        private bool _isEnable;
        public bool IsEnable
        {
            get { return _isEnable; }
            set { SetPropertyValue(ref _isEnable, value); }
        }

        public FilteringType CurrentFilteringType { get; set; }
        public string FilterCoefficient { get; set; }
        public string FilterSamplingTime { get; set; }
    }
}
