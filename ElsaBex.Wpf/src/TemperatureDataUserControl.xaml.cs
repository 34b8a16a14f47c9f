/*
 * Backs a temperature card with dependency properties for its texts, layout sizes, state flags,
 * and five command-and-parameter pairs that XAML can bind to. Values flow in through bindings or
 * setters and are stored without being parsed or checked, and no property updates another. User
 * input flows out only through the event handlers at the end. Each handler reads one command and
 * its paired parameter at the moment the event fires, executes the command if one is bound, and
 * otherwise does nothing. The set-point command is reached from two handlers, one on a press and
 * one on a release.
 */
namespace ElsaBex.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    public partial class TemperatureDataUserControl : UserControl
    {
        /// <summary>
        /// The dependency-property defaults below, such as a font size of 70 and TempIsExistence
        /// set to true, are in effect as soon as the control exists, before any binding supplies a
        /// value.
        /// </summary>
        public TemperatureDataUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 新建温度按钮的提示文字
        /// </summary>
        public static readonly DependencyProperty AddPromptProperty =
            DependencyProperty.Register("AddPrompt", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度显示的文字大小（当前温度、设定温度、范围温度任意一个发生变化时，此参数需要重置）
        /// </summary>
        public static readonly DependencyProperty TempShowValueFontSizeProperty =
            DependencyProperty.Register("TempShowValueFontSize", typeof(double), typeof(TemperatureDataUserControl), new PropertyMetadata(70.0));

        /// <summary>
        /// 温度显示的单位文字大小
        /// </summary>
        public static readonly DependencyProperty TempShowValueUnitFontSizeProperty =
            DependencyProperty.Register("TempShowValueUnitFontSize", typeof(double), typeof(TemperatureDataUserControl), new PropertyMetadata(30.0));

        /// <summary>
        /// 温度显示的字型
        /// </summary>
        public static readonly DependencyProperty TempShowValueFontWeightProperty =
            DependencyProperty.Register("TempShowValueFontWeight", typeof(FontWeight), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 温度显示的前面的空白
        /// </summary>
        public static readonly DependencyProperty TempPaddingProperty =
            DependencyProperty.Register("TempPadding", typeof(double), typeof(TemperatureDataUserControl), new PropertyMetadata(0.0));

        /// <summary>
        /// 温度编号
        /// </summary>
        public static readonly DependencyProperty TempCodeProperty =
            DependencyProperty.Register("TempCode", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度设定名称
        /// </summary>
        public static readonly DependencyProperty TempNameProperty =
            DependencyProperty.Register("TempName", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度设定的范围值
        /// </summary>
        public static readonly DependencyProperty TempRangeProperty =
            DependencyProperty.Register("TempRange", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度设定的设定值
        /// </summary>
        public static readonly DependencyProperty TempSetPointProperty =
            DependencyProperty.Register("TempSetPoint", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度设定的当前温度
        /// </summary>
        public static readonly DependencyProperty TempCurrentValueProperty =
            DependencyProperty.Register("TempCurrentValue", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度设定值的单位
        /// </summary>
        public static readonly DependencyProperty TempCurrentValueUnitProperty =
            DependencyProperty.Register("TempCurrentValueUnit", typeof(string), typeof(TemperatureDataUserControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 温度是否为控制温度
        /// </summary>
        public static readonly DependencyProperty TempIsControlProperty =
            DependencyProperty.Register("TempIsControl", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 温度控制是否稳定
        /// </summary>
        public static readonly DependencyProperty IsStableProperty =
            DependencyProperty.Register("IsStable", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 温度设定的仪表是否在线
        /// </summary>
        public static readonly DependencyProperty TempIsOnlineProperty =
            DependencyProperty.Register("TempIsOnline", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 温度设定的接入是否是外部接入温度
        /// </summary>
        public static readonly DependencyProperty TempIsExternalProperty =
            DependencyProperty.Register("TempIsExternal", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 温度设定的接入是否正在连接
        /// </summary>
        public static readonly DependencyProperty TempIsConnectingProperty =
            DependencyProperty.Register("TempIsConnecting", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        public static readonly DependencyProperty TempIsShowDeleteButtonProperty =
            DependencyProperty.Register("TempIsShowDeleteButton", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 温度设定是否存在
        /// </summary>
        public static readonly DependencyProperty TempIsExistenceProperty =
            DependencyProperty.Register("TempIsExistence", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(true));

        /// <summary>
        /// 温度设定是否已经发送了命令
        /// </summary>
        public static readonly DependencyProperty TempIsSendControlOrderProperty =
            DependencyProperty.Register("TempIsSendControlOrder", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(false));

        /// <summary>
        /// 温度设定是否可控
        /// </summary>
        public static readonly DependencyProperty IsCanControlProperty =
            DependencyProperty.Register("IsCanControl", typeof(bool), typeof(TemperatureDataUserControl), new PropertyMetadata(true));

        /// <summary>
        /// 改变温度设定值命令
        /// </summary>
        public static readonly DependencyProperty ChangeSetPointCommandProperty =
            DependencyProperty.Register("ChangeSetPointCommand", typeof(ICommand), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 改变温度设定值命令的参数
        /// </summary>
        public static readonly DependencyProperty ChangeSetPointCommandParameterProperty =
            DependencyProperty.Register("ChangeSetPointCommandParameter", typeof(object), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 改变控制状态的命令
        /// </summary>
        public static readonly DependencyProperty ChangeControlStateCommandProperty =
            DependencyProperty.Register("ChangeControlStateCommand", typeof(ICommand), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 改变控制状态的命令参数
        /// </summary>
        public static readonly DependencyProperty ChangeControlStateCommandParameterProperty =
            DependencyProperty.Register("ChangeControlStateCommandParameter", typeof(object), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 重新连接的命令
        /// </summary>
        public static readonly DependencyProperty ReConnectCommandProperty =
            DependencyProperty.Register("ReConnectCommand", typeof(ICommand), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 重新连接的命令参数
        /// </summary>
        public static readonly DependencyProperty ReConnectCommandParameterProperty =
            DependencyProperty.Register("ReConnectCommandParameter", typeof(object), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 删除温度的命令
        /// </summary>
        public static readonly DependencyProperty DeleteTempCommandProperty =
            DependencyProperty.Register("DeleteTempCommand", typeof(ICommand), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 删除温度的命令参数
        /// </summary>
        public static readonly DependencyProperty DeleteTempCommandParameterProperty =
            DependencyProperty.Register("DeleteTempCommandParameter", typeof(object), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 增加温度设定的命令
        /// </summary>
        public static readonly DependencyProperty AddTempCommandProperty =
            DependencyProperty.Register("AddTempCommand", typeof(ICommand), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// 增加温度设定的命令参数
        /// </summary>
        public static readonly DependencyProperty AddTempCommandParameterProperty =
            DependencyProperty.Register("AddTempCommandParameter", typeof(object), typeof(TemperatureDataUserControl), new PropertyMetadata());

        /// <summary>
        /// An empty string by default; the class only stores this text for the add button and never
        /// builds it.
        /// </summary>
        public string AddPrompt
        {
            get { return (string)GetValue(AddPromptProperty); }
            set { SetValue(AddPromptProperty, value); }
        }

        /// <summary>
        /// Defaults to 70, while the unit text defaults to 30. The class stores whatever value is
        /// set and computes neither size itself, so any resizing after the current, set-point or
        /// range text changes has to come from the code that sets this property.
        /// </summary>
        public double TempShowValueFontSize
        {
            get { return (double)GetValue(TempShowValueFontSizeProperty); }
            set { SetValue(TempShowValueFontSizeProperty, value); }
        }

        public double TempShowValueUnitFontSize
        {
            get { return (double)GetValue(TempShowValueUnitFontSizeProperty); }
            set { SetValue(TempShowValueUnitFontSizeProperty, value); }
        }

        /// <summary>
        /// No default is given for this struct-typed property, so WPF supplies default(FontWeight).
        /// That lets the cast in this getter succeed even before anything is set.
        /// </summary>
        public FontWeight TempShowValueFontWeight
        {
            get { return (FontWeight)GetValue(TempShowValueFontWeightProperty); }
            set { SetValue(TempShowValueFontWeightProperty, value); }
        }

        /// <summary>
        /// This is a plain double rather than a Thickness, and it defaults to 0; how it becomes
        /// spacing is left to the XAML that binds it.
        /// </summary>
        public double TempPadding
        {
            get { return (double)GetValue(TempPaddingProperty); }
            set { SetValue(TempPaddingProperty, value); }
        }

        public string TempCode
        {
            get { return (string)GetValue(TempCodeProperty); }
            set { SetValue(TempCodeProperty, value); }
        }

        public string TempName
        {
            get { return (string)GetValue(TempNameProperty); }
            set { SetValue(TempNameProperty, value); }
        }

        /// <summary>
        /// Range, set point and current value are all kept as text, not numbers. No parsing or
        /// bounds check happens here, and an empty string is their unset state.
        /// </summary>
        public string TempRange
        {
            get { return (string)GetValue(TempRangeProperty); }
            set { SetValue(TempRangeProperty, value); }
        }

        public string TempSetPoint
        {
            get { return (string)GetValue(TempSetPointProperty); }
            set { SetValue(TempSetPointProperty, value); }
        }

        public string TempCurrentValue
        {
            get { return (string)GetValue(TempCurrentValueProperty); }
            set { SetValue(TempCurrentValueProperty, value); }
        }

        /// <summary>
        /// The unit is held apart from the value so that it can be drawn at
        /// TempShowValueUnitFontSize rather than at the larger value size.
        /// </summary>
        public string TempCurrentValueUnit
        {
            get { return (string)GetValue(TempCurrentValueUnitProperty); }
            set { SetValue(TempCurrentValueUnitProperty, value); }
        }

        /// <summary>
        /// The boolean flags are independent of one another. The class enforces no rule between
        /// them, so combinations such as TempIsOnline and TempIsConnecting both being true are
        /// accepted as set.
        /// </summary>
        public bool TempIsControl
        {
            get { return (bool)GetValue(TempIsControlProperty); }
            set { SetValue(TempIsControlProperty, value); }
        }

        public bool IsStable
        {
            get { return (bool)GetValue(IsStableProperty); }
            set { SetValue(IsStableProperty, value); }
        }

        public bool TempIsOnline
        {
            get { return (bool)GetValue(TempIsOnlineProperty); }
            set { SetValue(TempIsOnlineProperty, value); }
        }

        public bool TempIsExternal
        {
            get { return (bool)GetValue(TempIsExternalProperty); }
            set { SetValue(TempIsExternalProperty, value); }
        }

        public bool TempIsConnecting
        {
            get { return (bool)GetValue(TempIsConnectingProperty); }
            set { SetValue(TempIsConnectingProperty, value); }
        }

        public bool TempIsShowDeleteButton
        {
            get { return (bool)GetValue(TempIsShowDeleteButtonProperty); }
            set { SetValue(TempIsShowDeleteButtonProperty, value); }
        }

        /// <summary>
        /// Defaults to true, unlike most flags here, so a new card counts as existing until told
        /// otherwise.
        /// </summary>
        public bool TempIsExistence
        {
            get { return (bool)GetValue(TempIsExistenceProperty); }
            set { SetValue(TempIsExistenceProperty, value); }
        }

        public bool TempIsSendControlOrder
        {
            get { return (bool)GetValue(TempIsSendControlOrderProperty); }
            set { SetValue(TempIsSendControlOrderProperty, value); }
        }

        /// <summary>
        /// Also defaults to true, so a new card counts as controllable until a binding sets false.
        /// None of the handlers below reads this flag; any gating of a button is up to its own
        /// binding or to the command.
        /// </summary>
        public bool IsCanControl
        {
            get { return (bool)GetValue(IsCanControlProperty); }
            set { SetValue(IsCanControlProperty, value); }
        }

        /// <summary>
        /// Each of the five commands is paired with its own parameter property. The handlers read
        /// the parameter when the event fires, so rebinding a parameter changes what the next click
        /// sends without touching the command.
        /// </summary>
        public ICommand ChangeSetPointCommand
        {
            get { return (ICommand)GetValue(ChangeSetPointCommandProperty); }
            set { SetValue(ChangeSetPointCommandProperty, value); }
        }

        public object ChangeSetPointCommandParameter
        {
            get { return GetValue(ChangeSetPointCommandParameterProperty); }
            set { SetValue(ChangeSetPointCommandParameterProperty, value); }
        }

        public ICommand ChangeControlStateCommand
        {
            get { return (ICommand)GetValue(ChangeControlStateCommandProperty); }
            set { SetValue(ChangeControlStateCommandProperty, value); }
        }

        public object ChangeControlStateCommandParameter
        {
            get { return GetValue(ChangeControlStateCommandParameterProperty); }
            set { SetValue(ChangeControlStateCommandParameterProperty, value); }
        }

        public ICommand ReConnectCommand
        {
            get { return (ICommand)GetValue(ReConnectCommandProperty); }
            set { SetValue(ReConnectCommandProperty, value); }
        }

        public object ReConnectCommandParameter
        {
            get { return GetValue(ReConnectCommandParameterProperty); }
            set { SetValue(ReConnectCommandParameterProperty, value); }
        }

        public ICommand DeleteTempCommand
        {
            get { return (ICommand)GetValue(DeleteTempCommandProperty); }
            set { SetValue(DeleteTempCommandProperty, value); }
        }

        public object DeleteTempCommandParameter
        {
            get { return GetValue(DeleteTempCommandParameterProperty); }
            set { SetValue(DeleteTempCommandParameterProperty, value); }
        }

        public ICommand AddTempCommand
        {
            get { return (ICommand)GetValue(AddTempCommandProperty); }
            set { SetValue(AddTempCommandProperty, value); }
        }

        public object AddTempCommandParameter
        {
            get { return GetValue(AddTempCommandParameterProperty); }
            set { SetValue(AddTempCommandParameterProperty, value); }
        }

        /// <summary>
        /// Preview events tunnel downward, so this runs when the left button is pressed over the
        /// Border, before handlers on the Border's children. It executes ChangeSetPointCommand with
        /// its parameter and leaves e.Handled unset, so children still receive the press.
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.ChangeSetPointCommand != null)
            {
                this.ChangeSetPointCommand.Execute(this.ChangeSetPointCommandParameter);
            }
        }

        /// <summary>
        /// On a click, runs ChangeControlStateCommand with ChangeControlStateCommandParameter; when
        /// no command is bound, the click is ignored. Nothing here changes TempIsControl or
        /// TempIsSendControlOrder, so any change of state has to come back through those
        /// properties.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.ChangeControlStateCommand != null)
            {
                this.ChangeControlStateCommand.Execute(this.ChangeControlStateCommandParameter);
            }
        }

        /// <summary>
        /// Sends ReConnectCommandParameter to ReConnectCommand. The handler itself neither reads
        /// nor sets TempIsConnecting or TempIsOnline.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.ReConnectCommand != null)
            {
                this.ReConnectCommand.Execute(this.ReConnectCommandParameter);
            }
        }

        /// <summary>
        /// Runs DeleteTempCommand with its parameter. This handler runs whether or not
        /// TempIsShowDeleteButton is true; that flag only matters to whatever binds to it.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (this.DeleteTempCommand != null)
            {
                this.DeleteTempCommand.Execute(this.DeleteTempCommandParameter);
            }
        }

        /// <summary>
        /// Fires the same command as the Border press handler, but on release of the left button.
        /// The two handlers are independent, so a press and a release that both reach them execute
        /// ChangeSetPointCommand twice with the same parameter.
        /// </summary>
        private void StackPanel_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.ChangeSetPointCommand != null)
            {
                this.ChangeSetPointCommand.Execute(this.ChangeSetPointCommandParameter);
            }
        }

        /// <summary>
        /// Passes AddTempCommandParameter to AddTempCommand; like the other handlers, it does
        /// nothing when no command is bound.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (this.AddTempCommand != null)
            {
                this.AddTempCommand.Execute(this.AddTempCommandParameter);
            }
        }
    }
}
