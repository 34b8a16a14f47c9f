/*
 * Shows battery state through four dependency properties and keeps ChargeValue changing with a
 * background counter loop. The constructor starts one loop. Loaded starts another only when
 * _refreshCts is null, which is the case after Unloaded has cancelled and cleared it, so a reload
 * after unload starts a new loop. The loop writes ChargeValue through the Dispatcher because a
 * dependency property can only be set on the control's own thread.
 */
namespace ElsaBex.Wpf
{
    using System.Threading.Tasks;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;


    /// <summary>
    /// BatteryPowerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class BatteryPowerUserControl : UserControl
    {
        /// <summary>
        /// Source of the currently running loop; cleared to null on Unloaded so the next Loaded
        /// knows to start again.
        /// </summary>
        private CancellationTokenSource _refreshCts;

        public BatteryPowerUserControl()
        {
            InitializeComponent();

            RefreshChangeValue();

            // The first Loaded after construction finds the field already set and starts nothing.
            Loaded += (s, e) => { if (_refreshCts == null) RefreshChangeValue(); };
            // Cancel only flags the token; the loop sees it at its next while check, after its
            // current sleep finishes.
            Unloaded += (s, e) => { _refreshCts?.Cancel(); _refreshCts = null; };
        }

        /// <summary>
        /// Runs a background loop that steps ChargeValue from 1 to 100 every 100 ms, about 10
        /// seconds per cycle, while the control is loaded.
        /// </summary>
        private void RefreshChangeValue()
        {
            var cts = new CancellationTokenSource();
            _refreshCts = cts;
            // The token comes from the local source, so each loop keeps watching its own
            // cancellation even after the field is cleared or replaced.
            var token = cts.Token;
            Task.Run(() =>
            {
                {
                    int i = 0;
                    while (!token.IsCancellationRequested)
                    {
                        i++;

                        // Invoke blocks this worker until the UI thread has set the value.
                        this.Dispatcher.Invoke(() =>
                        {
                            this.ChargeValue = $"{i}";
                        });

                        // Wraps the counter: after 100 is shown, i becomes 0, and the next pass
                        // shows 1 again.
                        if (i == 100) i = 0;

                        Thread.Sleep(100);
                    }
                }
            });
        }
        /// <summary>
        /// Like ChargeValue, it defaults to the string "0.00" until the host sets or binds it.
        /// </summary>
        public static readonly DependencyProperty BatteryPercentageProperty =
            DependencyProperty.Register("BatteryPercentage"
                , typeof(string)
                , typeof(BatteryPowerUserControl)
                , new PropertyMetadata("0.00"));

        public string BatteryPercentage
        {
            get { return (string)GetValue(BatteryPercentageProperty); }
            set { SetValue(BatteryPercentageProperty, value); }
        }



        public static readonly DependencyProperty IsChargingProperty =
            DependencyProperty.Register("IsCharging"
                , typeof(bool)
                , typeof(BatteryPowerUserControl)
                , new PropertyMetadata(false));

        public bool IsCharging
        {
            get { return (bool)GetValue(IsChargingProperty); }
            set { SetValue(IsChargingProperty, value); }
        }


        public static readonly DependencyProperty IsIconProperty =
            DependencyProperty.Register("IsIcon"
                , typeof(bool)
                , typeof(BatteryPowerUserControl)
                , new PropertyMetadata(false));
        public bool IsIcon
        {
            get { return (bool)GetValue(IsIconProperty); }
            set { SetValue(IsIconProperty, value); }
        }


        public static readonly DependencyProperty ChargeValueProperty =
            DependencyProperty.Register("ChargeValue"
                , typeof(string)
                , typeof(BatteryPowerUserControl)
                , new PropertyMetadata("0.00"));

        public string ChargeValue
        {
            get { return (string)GetValue(ChargeValueProperty); }
            set { SetValue(ChargeValueProperty, value); }
        }
    }
}
