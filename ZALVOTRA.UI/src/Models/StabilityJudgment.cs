using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// 稳定判断 settings of a channel card. StabilityTime is display text such as "5 s".
    /// </summary>
    public class StabilityJudgment : SimpleViewModel
    {
        private bool _isEnable;
        public bool IsEnable
        {
            get { return _isEnable; }
            set { SetPropertyValue(ref _isEnable, value); }
        }

        public StabilitySetting CurrentStabilitySetting { get; set; }
        public double StabilityValueInPercent { get; set; }
        public double StabilityValue { get; set; }
        public string StabilityTime { get; set; }
    }
}
