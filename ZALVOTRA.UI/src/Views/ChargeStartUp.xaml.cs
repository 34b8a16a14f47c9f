using System.Windows.Input;
using PrinoTo.Framework;
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// 开机充电界面: shown at start-up while the adapter charges the battery; it shows the charge
    /// and closes with true (start up) when touched.
    /// </summary>
    public partial class ChargeStartUp : WindowBase
    {
        public ChargeStartUp()
        {
            InitializeComponent();
            ShowCapacity();
            Entity.OnBatteryInfoUpdated += OnBatteryInfoUpdated;
            Closed += (s, e) => Entity.OnBatteryInfoUpdated -= OnBatteryInfoUpdated;
        }

        private void OnBatteryInfoUpdated()
        {
            Dispatcher.BeginInvoke(new Action(ShowCapacity));
        }

        private void ShowCapacity()
        {
            txbCapacity.Text = Entity.NngBatteryEntity.AvailablePercent;
        }

        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
        }
    }
}
