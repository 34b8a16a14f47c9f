/*
 * Draws a battery level bar inside a border from the BatteryPercent dependency property, colouring
 * it with DefaultFill or LowPowerFill depending on whether the percent is below LowPowerLine. The
 * bar's width is a share of 73.4% of the border's actual width, so it can only be sized correctly
 * after layout. The static change callback recomputes colour and width on each percent change. The
 * Loaded handler sets the bar's height, left margin and brush, then calls CalPowerWidth to size it
 * once real dimensions exist.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElsaBex.Wpf
{
    /// <summary>
    /// 主要用于表示电量的用户控件，默认展示的是一个电池图标并带有3种状态（默认，充电，低电量），通过设置BatteryPercent依赖属性可以控制电量
    /// </summary>
    public partial class BatteryPercentUserControl : UserControl
    {
        /// <summary>
        /// 电量的依赖属性，使用BatteryPercent来修改电量显示,电量变化时修改依赖属性的值即可修改电量显示
        /// </summary>
        public static readonly DependencyProperty BatteryPercentProperty = DependencyProperty.Register("BatteryPercent", typeof(double), typeof(BatteryPercentUserControl)
            , new PropertyMetadata(0.0, BatteryPercentChanged));

        /// <summary>
        /// 使用BatteryPercent来修改电量显示,修改电量时修改依赖属性的值即可修改电量显示
        /// </summary>
        public double BatteryPercent
        {
            get { return (double)GetValue(BatteryPercentProperty); }
            set { SetValue(BatteryPercentProperty, value); }
        }

        /// <summary>
        /// Runs whenever BatteryPercent changes; d is the control whose value changed and
        /// e.NewValue is the new percent, boxed as double.
        /// </summary>
        private static void BatteryPercentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BatteryPercentUserControl batteryPercentUserControl = d as BatteryPercentUserControl;

            // Strict comparison: with the default threshold 30, a percent of 29.9 uses
            // LowPowerFill while exactly 30 uses DefaultFill.
            if ((double)e.NewValue < batteryPercentUserControl.LowPowerLine)
            {
                batteryPercentUserControl.Battery.Background = batteryPercentUserControl.LowPowerFill;
            }
            else
            {
                batteryPercentUserControl.Battery.Background = batteryPercentUserControl.DefaultFill;
            }

            // The fillable track is 73.4% of the border's rendered width; before the first layout
            // pass ActualWidth is 0, so a change made then gives a zero-width bar until OnLoaded
            // recomputes it.
            double temp = batteryPercentUserControl.BatteryBorder.ActualWidth * 0.734;

            if (temp < 0)
            {
                return;
            }

            // A percent of zero sets an empty bar directly.
            if ((double)e.NewValue == 0)
            {
                batteryPercentUserControl.Battery.Width = 0;
            }
            else
            {
                // Percent is treated as 0 to 100 and is not clamped: with a 100-pixel border, 50
                // gives 73.4 × 0.01 × 50 = 36.7 pixels, while 150 would give 110.1.
                batteryPercentUserControl.Battery.Width = temp * 0.01 * (double)e.NewValue;
            }
        }

        /// <summary>
        /// 低电量阈值的依赖属性，阈值用于在低电量变化时调整颜色,小于阈值时会调整颜色，大于等于阈值时颜色正常，更改阈值依赖属性即可修改阈值
        /// </summary>
        public static readonly DependencyProperty LowPowerLineProperty = DependencyProperty.Register("LowPowerLine", typeof(double), typeof(BatteryPercentUserControl)
            , new PropertyMetadata(30.0));

        /// <summary>
        /// 低电量阈值用于在低电量变化时调整颜色,小于阈值时会调整颜色，大于等于阈值时颜色正常，更改阈值依赖属性即可修改阈值
        /// </summary>
        public double LowPowerLine
        {
            // LowPowerLine has no change callback, so a new threshold only affects the colour at
            // the next BatteryPercent change or at load.
            get { return (double)GetValue(LowPowerLineProperty); }
            set { SetValue(LowPowerLineProperty, value); }
        }

        /// <summary>
        /// 默认的前景色依赖属性，使用DefaultFill来修改默认的前景颜色
        /// </summary>
        public static readonly DependencyProperty DefaultFillProperty = DependencyProperty.Register("DefaultFill", typeof(Brush), typeof(BatteryPercentUserControl)
            , new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#ACB7CE")));

        /// <summary>
        /// 使用DefaultFill来修改默认的前景颜色
        /// </summary>
        public Brush DefaultFill
        {
            // Read when the control loads and whenever the percent is at or above LowPowerLine;
            // this property has no change callback, so assigning a new brush does not repaint the
            // bar by itself.
            get { return (Brush)GetValue(DefaultFillProperty); }
            set { SetValue(DefaultFillProperty, value); }
        }

        /// <summary>
        /// 充电时的前景色依赖属性，使用ChargingFill来修改充电时的前景颜色
        /// </summary>
        public static readonly DependencyProperty ChargingFillProperty = DependencyProperty.Register("ChargingFill", typeof(Brush), typeof(BatteryPercentUserControl)
            , new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#34C759")));

        /// <summary>
        /// 使用ChargingFill来修改充电时的前景颜色
        /// </summary>
        public Brush ChargingFill
        {
            get { return (Brush)GetValue(ChargingFillProperty); }
            set { SetValue(ChargingFillProperty, value); }
        }

        /// <summary>
        /// 低电量的前景色依赖属性，使用LowPowerFill来修改低电量的前景颜色
        /// </summary>
        public static readonly DependencyProperty LowPowerFillProperty = DependencyProperty.Register("LowPowerFill", typeof(Brush), typeof(BatteryPercentUserControl)
            , new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#FE3B30")));

        /// <summary>
        /// 使用LowPowerFill来修改低电量的前景颜色
        /// </summary>
        public Brush LowPowerFill
        {
            // Read by the change callback and by CalPowerWidth when the percent is below
            // LowPowerLine.
            get { return (Brush)GetValue(LowPowerFillProperty); }
            set { SetValue(LowPowerFillProperty, value); }
        }

        ///<summary>
        /// 用于电量展示的Style依赖属性，使用TextContentStyle指定文本的布局和样式属性值
        /// </summary>
        /// <remarks>
        /// 用于指定文本的布局方式和样式属性值，合法值为已设置<see cref="System.Windows.Style.TargetType"/>的Style。Style中<see cref="System.Windows.Style.TargetType"/>属性值必须为<see cref="System.Windows.Controls.TextBlock"/>类型，
        /// 该Style应用至电量展示的TextBlock上。若对默认主题Style不满意，可自行创建满足以上条件的Style，然后再赋给开放属性TextContentStyle，Style的vaule范围取决于电池的Height,
        /// 为将TextBlock的Height控制在Battery长度范围内，部分属性设置存在overwrite
        /// </remarks>
        public static readonly DependencyProperty TextContentStyleProperty = DependencyProperty.Register("TextContentStyle", typeof(Style), typeof(BatteryPercentUserControl)
            , new PropertyMetadata(null));

        /// <summary>
        ///  用于电量展示的Style依赖属性，使用TextContentStyle指定文本的布局和样式属性值
        /// </summary>
        ///  <remarks>
        /// 用于指定文本的布局方式和样式属性值，合法值为已设置<see cref="System.Windows.Style.TargetType"/>的Style。Style中<see cref="System.Windows.Style.TargetType"/>属性值必须为<see cref="System.Windows.Controls.TextBlock"/>类型，
        /// 该Style应用至电量展示的TextBlock上，若对默认Style不满意，可自行创建满足以上条件的Style，然后再赋给开放属性TextContentStyle.Style的value范围取决于电池的Height,
        /// 为将TextBlock的Height控制在Battery长度范围内，部分属性设置存在overwrite。对于MaterialDesign风格，合法值为特定key对应的value;对于ACalE风格，必填。
        /// </remarks>
        public Style TextContentStyle
        {
            get { return (Style)GetValue(TextContentStyleProperty); }
            set { SetValue(TextContentStyleProperty, value); }
        }

        public BatteryPercentUserControl()
        {
            InitializeComponent();
            // Sizing waits for Loaded because the bar's dimensions come from BatteryBorder's
            // ActualHeight and ActualWidth, which are 0 until layout has run.
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // For a 30 by 100 border: height 30 × 0.333 = 9.99 and left margin 100 × 0.104 = 10.4,
            // so the bar starts about a tenth of the way into the border.
            this.Battery.Height = this.BatteryBorder.ActualHeight * 0.333;
            this.Battery.Margin = new Thickness(this.BatteryBorder.ActualWidth * 0.104, 0, 0, 0);
            // The default brush is set first because CalPowerWidth only switches to LowPowerFill
            // and never back.
            this.Battery.Background = this.DefaultFill;
            CalPowerWidth();
        }

        /// <summary>
        /// Applies the same colour and width rules as BatteryPercentChanged, but reads the current
        /// BatteryPercent instead of a change argument.
        /// </summary>
        private void CalPowerWidth()
        {
            if (this.BatteryPercent < this.LowPowerLine)
            {
                this.Battery.Background = this.LowPowerFill;
            }

            // Uses the same 73.4% track as the change callback, so both paths give the same width
            // for the same percent and border.
            double temp = this.BatteryBorder.ActualWidth * 0.734 ;

            if (temp < 0)
            {
                return;
            }

            // Zero gives an empty bar; any other value is scaled against the track.
            if (this.BatteryPercent == 0)
            {
                this.Battery.Width = 0;
            }
            else
            {
                this.Battery.Width = temp * 0.01 * this.BatteryPercent;
            }
        }

    }
}
