/*
 * Holds the display values of one device card as dependency properties so that XAML can bind to
 * them, and turns a mouse-up on the card into a call to a bound command. Every property only
 * stores and returns its value, and no property changes another. The one exception is
 * MeasureValue, which keeps text in its dependency property but shows it to code as a float. The
 * card click carries no data of its own: whatever CommandParameter holds at that moment is what
 * the command receives.
 */
namespace ElsaBex.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    /// <summary>
    /// TIListUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TIListUserControl : UserControl
    {
        /// <summary>
        /// 无线通讯类型
        /// </summary>
        public static readonly DependencyProperty CurrentCommTypeProperty =
            DependencyProperty.Register("CurrentCommType", typeof(int), typeof(TIListUserControl), new PropertyMetadata(0));

        /// <summary>
        /// 电池电量
        /// </summary>
        public static readonly DependencyProperty BatteryPercentageProperty =
            DependencyProperty.Register("BatteryPercentage", typeof(string), typeof(TIListUserControl), new PropertyMetadata(""));


        /// <summary>
        /// 存储空间的使用率
        /// </summary>
        public static readonly DependencyProperty StorageSpaceUsageProperty =
            DependencyProperty.Register("StorageSpaceUsage", typeof(string), typeof(TIListUserControl), new PropertyMetadata(""));


        /// <summary>
        /// 信号强度
        /// </summary>
        public static readonly DependencyProperty SignalIntensityLevelProperty =
            DependencyProperty.Register("SignalIntensityLevel", typeof(int), typeof(TIListUserControl), new PropertyMetadata(0));

        /// <summary>
        /// 通道名称
        /// </summary>
        public static readonly DependencyProperty TagNameProperty =
            DependencyProperty.Register("TagName", typeof(string), typeof(TIListUserControl), new PropertyMetadata(""));

        /// <summary>
        /// 测量值
        /// </summary>
        public static readonly DependencyProperty MeasureValueProperty =
            DependencyProperty.Register("MeasureValue", typeof(string), typeof(TIListUserControl), new PropertyMetadata(""));

        /// <summary>
        /// 序列号
        /// </summary>
        public static readonly DependencyProperty SNProperty =
            DependencyProperty.Register("SN", typeof(string), typeof(TIListUserControl), new PropertyMetadata(""));

        /// <summary>
        /// 工作状态
        /// </summary>
        public static readonly DependencyProperty WorkingStateProperty =
            DependencyProperty.Register("WorkingState", typeof(int), typeof(TIListUserControl), new PropertyMetadata(0));


        /// <summary>
        /// 命令
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(TIListUserControl), new PropertyMetadata());


        /// <summary>
        /// 命令参数
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(TIListUserControl), new PropertyMetadata((PropertyChangedCallback)null));


        public TIListUserControl()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Raw integer that defaults to 0. The class never interprets it, so what each number means
        /// is decided by the XAML or code that reads it; WorkingState and SignalIntensityLevel are
        /// handled the same way.
        /// </summary>
        public int CurrentCommType
        {
            get { return (int)GetValue(CurrentCommTypeProperty); }
            set { SetValue(CurrentCommTypeProperty, value); }
        }

        /// <summary>
        /// Battery and storage figures are stored as strings with an empty default, so any
        /// formatting, such as a percent sign, is done by whoever sets them.
        /// </summary>
        public string BatteryPercentage
        {
            get { return (string)GetValue(BatteryPercentageProperty); }
            set { SetValue(BatteryPercentageProperty, value); }
        }
        public string StorageSpaceUsage
        {
            get { return (string)GetValue(StorageSpaceUsageProperty); }
            set { SetValue(StorageSpaceUsageProperty, value); }
        }

        public int SignalIntensityLevel
        {
            get { return (int)GetValue(SignalIntensityLevelProperty); }
            set { SetValue(SignalIntensityLevelProperty, value); }
        }

        public string TagName
        {
            get { return (string)GetValue(TagNameProperty); }
            set { SetValue(TagNameProperty, value); }
        }
        /// <summary>
        /// The dependency property holds a string while this wrapper exposes a float. Bindings and
        /// styles write MeasureValueProperty directly without passing through this wrapper, so the
        /// stored text can be anything; only code that uses this property sees the float view.
        /// </summary>
        public float MeasureValue
        {
            // TryParse leaves result at 0 when the stored text is empty, null or not a number, so
            // this getter never throws. For example, an unset card and a stored "abc" both read as
            // 0, the same as a real reading of zero.
            get { float result; float.TryParse((string)GetValue(MeasureValueProperty), out result); return result; }
            // ToString and TryParse both use the current culture, so text written here parses back
            // in the same culture. For example, 23.5 is stored as "23.5" where the decimal
            // separator is a dot.
            set { SetValue(MeasureValueProperty, value.ToString()); }
        }
        public string SN
        {
            get { return (string)GetValue(SNProperty); }
            set { SetValue(SNProperty, value); }
        }

        public int WorkingState
        {
            get { return (int)GetValue(WorkingStateProperty); }
            set { SetValue(WorkingStateProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        /// <summary>
        /// With no Command set, the mouse-up does nothing. Otherwise Command.Execute receives the
        /// current CommandParameter, which is null by default. The handler leaves e.Handled unset,
        /// so the event keeps routing to parent elements.
        /// </summary>
        private void Card_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.Command != null)
            {
                this.Command.Execute(this.CommandParameter);
            }
        }
    }
}
