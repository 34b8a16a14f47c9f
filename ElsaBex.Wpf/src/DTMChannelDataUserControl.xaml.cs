/*
 * Displays one sensor channel as a panel of bindable values, layout settings and two action
 * buttons. Every value is a dependency property with a CLR wrapper so XAML can bind to it, and the
 * class keeps no other state. The two click handlers pass button presses to whichever ICommand and
 * parameter the host has bound, so selecting or deleting a sensor is carried out entirely by the
 * host's commands.
 */
namespace ElsaBex.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// DTMChannelDataUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DTMChannelDataUserControl : UserControl
    {
        /// <summary>
        /// The default must be a double literal (70d, not 70) because WPF checks the default
        /// against the registered type and rejects an int at registration.
        /// </summary>
        public static readonly DependencyProperty ShowValueFontSizeProperty = DependencyProperty.Register("ShowValueFontSize", typeof(double), typeof(DTMChannelDataUserControl), new PropertyMetadata(70d));
        public static readonly DependencyProperty ShowValueUnitFontSizeProperty = DependencyProperty.Register("ShowValueUnitFontSize", typeof(double), typeof(DTMChannelDataUserControl), new PropertyMetadata(30d));
        /// <summary>
        /// No default is given, so the property holds FontWeight's default struct value until a
        /// host sets it.
        /// </summary>
        public static readonly DependencyProperty ShowValueFontWeightProperty = DependencyProperty.Register("ShowValueFontWeight", typeof(FontWeight), typeof(DTMChannelDataUserControl), new PropertyMetadata());
        public static readonly DependencyProperty OthersFontSizeProperty = DependencyProperty.Register("OthersFontSize", typeof(double), typeof(DTMChannelDataUserControl), new PropertyMetadata(30d));


        /// <summary>
        /// String values default to string.Empty rather than null, so bound text shows blank until
        /// real data arrives.
        /// </summary>
        public static readonly DependencyProperty ChannelNumProperty = DependencyProperty.Register("ChannelNum", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty SensorNameProperty = DependencyProperty.Register("SensorName", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty SensorIdProperty = DependencyProperty.Register("SensorId", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty CalculationValueProperty = DependencyProperty.Register("CalculationValue", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata(string.Empty));
        /// <summary>
        /// This is the only string property with a non-empty default: the Celsius sign, which stays
        /// unless the host binds another unit.
        /// </summary>
        public static readonly DependencyProperty TempUnitProperty = DependencyProperty.Register("TempUnit", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata("℃"));

        public static readonly DependencyProperty ColdValueProperty = DependencyProperty.Register("ColdValue", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty ElectricalValueProperty = DependencyProperty.Register("ElectricalValue", typeof(string), typeof(DTMChannelDataUserControl), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Defaults to false; like the other flags here, it changes only when the host sets or
        /// binds it.
        /// </summary>
        public static readonly DependencyProperty IsTCProperty = DependencyProperty.Register("IsTC", typeof(bool), typeof(DTMChannelDataUserControl), new PropertyMetadata(false));

        // 是否呈现删除传感器信息
        public static readonly DependencyProperty IsShowDeleteSensorInfoButtonProperty = DependencyProperty.Register("IsShowDeleteSensorInfoButton", typeof(bool), typeof(DTMChannelDataUserControl), new PropertyMetadata(false));
        // 是否呈现选择传感器按钮
        public static readonly DependencyProperty IsShowSelectSensorButtonProperty = DependencyProperty.Register("IsShowSelectSensorButton", typeof(bool), typeof(DTMChannelDataUserControl), new PropertyMetadata(true));

        // 是否选中了传感器
        public static readonly DependencyProperty IsSelectSensorProperty = DependencyProperty.Register("IsSelectSensor", typeof(bool), typeof(DTMChannelDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 选择传感器命令
        /// </summary>
        public static readonly DependencyProperty SelectSensorCommandProperty = DependencyProperty.Register("SelectSensorCommand", typeof(ICommand), typeof(DTMChannelDataUserControl), new PropertyMetadata());
        /// <summary>
        /// Registered as object with no default, so it is null until bound; SelectSensor_Click
        /// passes it to Execute as it is.
        /// </summary>
        public static readonly DependencyProperty SelectSensorCommandParameterProperty = DependencyProperty.Register("SelectSensorCommandParameter", typeof(object), typeof(DTMChannelDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 删除传感器信息按钮命令
        /// </summary>
        public static readonly DependencyProperty DeleteSensorInfoCommandProperty = DependencyProperty.Register("DeleteSensorInfoCommand", typeof(ICommand), typeof(DTMChannelDataUserControl), new PropertyMetadata());
        /// <summary>
        /// Also null by default, and passed unchanged to DeleteSensorInfoCommand.Execute.
        /// </summary>
        public static readonly DependencyProperty DeleteSensorInfoCommandParameterProperty = DependencyProperty.Register("DeleteSensorInfoCommandParameter", typeof(object), typeof(DTMChannelDataUserControl), new PropertyMetadata());
        /// <summary>
        /// Only loads the XAML; all behaviour comes from the registered properties and the two
        /// click handlers.
        /// </summary>
        public DTMChannelDataUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// XAML bindings and styles call SetValue directly and skip these wrappers, so validation
        /// or side effects put in a setter would not run for them; a property-changed callback is
        /// the place for such logic.
        /// </summary>
        public double ShowValueFontSize
        {
            get { return (double)GetValue(ShowValueFontSizeProperty); }
            set { SetValue(ShowValueFontSizeProperty, value); }
        }
        public double ShowValueUnitFontSize
        {
            get { return (double)GetValue(ShowValueUnitFontSizeProperty); }
            set { SetValue(ShowValueUnitFontSizeProperty, value); }
        }
        /// <summary>
        /// Unboxes to FontWeight; the registered type ensures the stored value is one.
        /// </summary>
        public FontWeight ShowValueFontWeight
        {
            get { return (FontWeight)GetValue(ShowValueFontWeightProperty); }
            set { SetValue(ShowValueFontWeightProperty, value); }
        }
        public double OthersFontSize
        {
            get { return (double)GetValue(OthersFontSizeProperty); }
            set { SetValue(OthersFontSizeProperty, value); }
        }

        /// <summary>
        /// 传感器通道
        /// </summary>
        public string ChannelNum
        {
            // Channel number, sensor name and the other texts are plain strings with no formatting
            // here, so the host supplies display-ready text.
            get { return (string)GetValue(ChannelNumProperty); }
            set { SetValue(ChannelNumProperty, value); }
        }

        /// <summary>
        /// 传感器名
        /// </summary>
        public string SensorName
        {
            get { return (string)GetValue(SensorNameProperty); }
            set { SetValue(SensorNameProperty, value); }
        }

        /// <summary>
        /// 传感器Id
        /// </summary>
        public string SensorId
        {
            get { return (string)GetValue(SensorIdProperty); }
            set { SetValue(SensorIdProperty, value); }
        }

        /// <summary>
        /// 计算出来的值
        /// </summary>
        public string CalculationValue
        {
            // CalculationValue is a string too, so any rounding or unit conversion must happen
            // before it is set.
            get { return (string)GetValue(CalculationValueProperty); }
            set { SetValue(CalculationValueProperty, value); }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        public string TempUnit
        {
            get { return (string)GetValue(TempUnitProperty); }
            set { SetValue(TempUnitProperty, value); }
        }

        /// <summary>
        /// 冷端温度
        /// </summary>
        public string ColdValue
        {
            get { return (string)GetValue(ColdValueProperty); }
            set { SetValue(ColdValueProperty, value); }
        }

        /// <summary>
        /// 热电动势
        /// </summary>
        public string ElectricalValue
        {
            get { return (string)GetValue(ElectricalValueProperty); }
            set { SetValue(ElectricalValueProperty, value); }
        }

        /// <summary>
        /// 是否为热电偶传感器
        /// </summary>
        public bool IsTC
        {
            get { return (bool)GetValue(IsTCProperty); }
            set { SetValue(IsTCProperty, value); }
        }

        /// <summary>
        /// 是否呈现删除传感器信息按钮
        /// </summary>
        public bool IsShowDeleteSensorInfoButton
        {
            get { return (bool)GetValue(IsShowDeleteSensorInfoButtonProperty); }
            set { SetValue(IsShowDeleteSensorInfoButtonProperty, value); }
        }

        /// <summary>
        /// 是否呈现选择传感器按钮
        /// </summary>
        public bool IsShowSelectSensorButton
        {
            // Defaults to true per its registration, unlike the delete button flag, which starts
            // false.
            get { return (bool)GetValue(IsShowSelectSensorButtonProperty); }
            set { SetValue(IsShowSelectSensorButtonProperty, value); }
        }

        /// <summary>
        /// 是否选择了传感器
        /// </summary>
        public bool IsSelectSensor
        {
            // Nothing in this class changes this flag when a command runs, so after a selection
            // the host must update it itself.
            get { return (bool)GetValue(IsSelectSensorProperty); }
            set { SetValue(IsSelectSensorProperty, value); }
        }

        /// <summary>
        /// 选择传感器命令
        /// </summary>
        public ICommand SelectSensorCommand
        {
            // Null unless bound; the click handler checks for null before using it.
            get { return (ICommand)GetValue(SelectSensorCommandProperty); }
            set { SetValue(SelectSensorCommandProperty, value); }
        }

        /// <summary>
        /// 选择传感器命令参数
        /// </summary>
        public object SelectSensorCommandParameter
        {
            // Returned as object without a cast, since any value may be bound.
            get { return GetValue(SelectSensorCommandParameterProperty); }
            set { SetValue(SelectSensorCommandParameterProperty, value); }
        }

        /// <summary>
        /// 删除传感器信息命令
        /// </summary>
        public ICommand DeleteSensorInfoCommand
        {
            get { return (ICommand)GetValue(DeleteSensorInfoCommandProperty); }
            set { SetValue(DeleteSensorInfoCommandProperty, value); }
        }

        /// <summary>
        /// 删除传感器信息命令参数
        /// </summary>
        public object DeleteSensorInfoCommandParameter
        {
            get { return GetValue(DeleteSensorInfoCommandParameterProperty); }
            set { SetValue(DeleteSensorInfoCommandParameterProperty, value); }
        }

        /// <summary>
        /// Runs the bound select command with its bound parameter; with no command bound, the click
        /// does nothing. CanExecute is not consulted here, so Execute is reached whenever a command
        /// is present.
        /// </summary>
        private void SelectSensor_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectSensorCommand != null)
            {
                this.SelectSensorCommand.Execute(this.SelectSensorCommandParameter);
            }
        }

        /// <summary>
        /// Same pattern for deletion: a null command means no action, otherwise Execute receives
        /// DeleteSensorInfoCommandParameter.
        /// </summary>
        private void DeleteSensor_Click(object sender, RoutedEventArgs e)
        {
            if (this.DeleteSensorInfoCommand != null)
            {
                this.DeleteSensorInfoCommand.Execute(this.DeleteSensorInfoCommandParameter);
            }
        }
    }
}
