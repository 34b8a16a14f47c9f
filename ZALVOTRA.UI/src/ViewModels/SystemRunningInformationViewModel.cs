using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 系统运行信息: the battery's running figures (remaining running and charging time, cycles),
    /// refreshed with every battery update while the screen is open.
    /// </summary>
    public class SystemRunningInformationViewModel : WindowViewModelBase
    {
        private NngBattery _battery;
        public NngBattery Battery
        {
            get { return _battery; }
            set { SetPropertyValue(ref _battery, value); }
        }

        public SystemRunningInformationViewModel()
        {
            Battery = Entity.NngBatteryEntity;
            Entity.OnBatteryInfoUpdated += OnBatteryInfoUpdated;
        }

        private void OnBatteryInfoUpdated()
        {
            Battery = Entity.NngBatteryEntity;
        }

        public override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Entity.OnBatteryInfoUpdated -= OnBatteryInfoUpdated;
        }
    }
}
