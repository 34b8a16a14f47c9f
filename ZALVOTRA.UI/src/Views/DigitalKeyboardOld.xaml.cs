/*
 * Provides a modal on-screen numeric keypad whose mode (plain number, masked password, bounded
 * number, IPv4 address, time with unit, min/max range, or three-dimension size) is fixed by the
 * public constructor that is called. Each constructor stores its inputs and then assigns
 * CurrentPattern, whose setter runs PatternLoad to enable or disable keys and show the matching
 * panel. OnWindowLoaded later wires key handlers and fills the text boxes for that mode. Physical
 * keys (EIBPreviewKeyDown) and on-screen buttons (KeyButtonClick) both go through
 * IdentifyKeyContent, which edits whichever box is in use. Holding the backspace or arrow buttons
 * starts background loops that marshal each step onto the UI thread and speed up until the mouse
 * is released. Confirm validates per mode, stores the result in a public property and closes with
 * DialogResult true; cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PrinoTo.Framework;
using PrinoTo.Models;
using PrinoTo.Core;
using PrinoTo.Windows.Mvvm;
using PrinoTo.Util;
using Selbera.Log;
using PrinoTo.Core.Util;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using ZALVOTRA.Common;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Wpf.Helpers;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// DigitalKeyboardOld.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalKeyboardOld : SettingWindow
    {
        #region Values

        /// <summary>
        /// 关闭类别
        /// </summary>
        private enum CloseButtonType
        {
            /// <summary>
            /// Passed to CloseWindow: Cancel sets DialogResult to false and Confirm sets it to true
            /// before the window closes.
            /// </summary>
            Cancel,
            Confirm
        }

        /// <summary>
        /// 键盘模式
        /// </summary>
        private enum KeyboardPattern
        {
            /// <summary>
            /// Each public constructor sets exactly one of these as its last step, and most
            /// handlers branch on it to pick the text box they edit.
            /// </summary>
            OnlyDigital,
            OnlyDigitalPassWord,
            Range,
            IPV4,
            UnitValue,
            UnitRange,
            Time,
            SpaceAreaSize
        }

        #region Const Value

        /// <summary>
        /// Backing field for CurrentPattern; writing through the property, not this field, is what
        /// triggers PatternLoad.
        /// </summary>
        private KeyboardPattern _currentPattern;
        private const string _zero = "0";
        private const string _minus = "-";
        private const string _plus = "+";
        private const string _equal = "=";
        private const string _dot = ".";
        /// <summary>
        /// Compared only in AddInputIPV4, where it moves focus to the next octet box just like the
        /// dot does.
        /// </summary>
        private const string _enterSymbol = "\r";
        private const string _eSymbol = "e";
        private const string _cSymbol = "c";
        private const string _ESymbol = "E";
        /// <summary>
        /// ExpHandler appends this when the value already has a dot, so "1.5" becomes "1.5E+".
        /// </summary>
        private const string _EPlus = "E+";
        /// <summary>
        /// ExpHandler appends this when there is no dot yet, so "12" becomes "12.E+" and the
        /// mantissa gains a decimal point with the exponent.
        /// </summary>
        private const string _dotEPlus = ".E+";
        /// <summary>
        /// Token for the sign key; every plus or minus key on a physical keyboard maps to it, and
        /// PlusSpritMinusHandler toggles the sign rather than inserting a character.
        /// </summary>
        private const string _plusSpritMinus = "+/-";
        /// <summary>
        /// Token produced by the physical E key and matched in IdentifyKeyContent to call
        /// ExpHandler.
        /// </summary>
        private const string _expSymbol = "EXP";
        /// <summary>
        /// Mask shown in password mode: one of these per typed digit appears in InputBox while the
        /// real digits are kept in CurrentValue at the same positions.
        /// </summary>
        private const string _replaceSymbol = "●";

        #region IPV4

        /// <summary>
        /// Fallback used by the IPv4 constructor when the given value fails _ipv4AddressCheck, so
        /// IPV4InputInit can always split four parts.
        /// </summary>
        private const string _ipv4DefauleValue = "0.0.0.0";
        private const string _ipv4NameOne = "IPV4Input1";
        private const string _ipv4NameTwo = "IPV4Input2";
        private const string _ipv4NameThree = "IPV4Input3";
        private const string _ipv4NameFour = "IPV4Input4";
        /// <summary>
        /// AddInputIPV4 strips this prefix from a box name to get its index, e.g. "IPV4Input3"
        /// gives 3, and rebuilds names from the prefix plus an index.
        /// </summary>
        private const string _ipv4NameBase = "IPV4Input";
        /// <summary>
        /// Requires four groups of one to three digits; passing this check is what lets
        /// IPV4InputInit read elements 0 to 3 after splitting.
        /// </summary>
        private const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";
        /// <summary>
        /// Direction tokens sent by LeftMoveCareIndexThread and RightMoveCareIndexThread to
        /// AddInputIPV4 to move between octet boxes.
        /// </summary>
        private const string _ipv4Left = "Left";
        private const string _ipv4Right = "Right";
        private const Char _ipv4Separator = '.';
        /// <summary>
        /// Octet box indexes run from _ipv4InputNumberMin to this value and wrap around at either
        /// end when moving.
        /// </summary>
        private const int _ipv4InputNumberMax = 4;
        private const int _ipv4InputNumberMin = 1;
        /// <summary>
        /// An octet box accepts a new digit only while it has fewer than this many characters, and
        /// a full box advances focus.
        /// </summary>
        private const int _ipv4ValueMaxLength = 3;
        /// <summary>
        /// Values typed above this are clamped to it, e.g. "25" followed by "9" gives 259 and is
        /// stored as "255".
        /// </summary>
        private const int _ipv4ValueMax = 255;
        private const int _ipv4ValueMin = 0;

        #endregion IPV4

        #endregion Const Value

        #region Parameter

        #region KeyToken

        /// <summary>
        /// Each source is created when its button is pressed in LeftButtonDown and cancelled on
        /// mouse up in LeftButtonUp, or by its own loop once the box is empty or the caret reaches
        /// an end.
        /// </summary>
        private CancellationTokenSource removeKeyTokenSource;
        private CancellationTokenSource leftMoveCareIndexTokenSource;
        private CancellationTokenSource rightMoveCareIndexTokenSource;
        #endregion KeyToken

        #endregion Parameter

        #region Property

        #region 公共

        /// <summary>
        /// Holds the confirmed plain, range or IPv4 text; in password mode it is the SHA1 hash or
        /// raw digits on success and empty on failure.
        /// </summary>
        public string ReturnValue => CurrentValue;

        /// <summary>
        /// ShowHint acts only when this equals "AltitudeDiff"; it is set only by the range
        /// constructor.
        /// </summary>
        private string HintType { get; set; }
        /// <summary>
        /// When non-empty, PatternLoad shows this text in the error prompt in place of the
        /// localized default message.
        /// </summary>
        private string HintInfo { get; set; }

        /// <summary>
        /// Accepted values compared against CurrentValue after optional SHA1 hashing in
        /// CheckResult; a null list rejects every password.
        /// </summary>
        private List<string> CheckPasswords { get; set; }
        #endregion 公共

        #region Time

        /// <summary>
        /// 时间的返回值
        /// </summary>
        public PrinoToTimeSpan TimeKeyboardReturnValue { get; private set; }

        #endregion Time

        #region UnitValue

        /// <summary>
        /// 带单位值
        /// </summary>
        public PrinoToValueUnit UnitValueKeyBoardReturnValue { get; private set; }

        #endregion UnitValue

        #region Range

        /// <summary>
        /// 范围值
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }

        /// <summary>
        /// 范围值
        /// </summary>
        public string UnitRangeMaxValue { get; set; }

        /// <summary>
        /// 范围值
        /// </summary>
        public string UnitRangeMinValue { get; set; }

        /// <summary>
        /// 范围值
        /// </summary>
        public string UnitRangeUnitValue { get; set; }

        #endregion Range

        #region CommonValue

        /// <summary>
        /// 当前值
        /// </summary>
        private string CurrentValue { get; set; }

        /// <summary>
        /// 范围值
        /// </summary>
        public PrinoTo.Core.ValueRangeType KeyboardValueRange { get; set; }

        /// <summary>
        /// 空域参数值
        /// </summary>
        public PrinoTo.Core.SpaceAreaSize SpaceAreaSizeValue { get; set; }

        #endregion CommonValue

        #region Layout

        /// <summary>
        /// 精确位数
        /// </summary>
        private int Accuracy { get; set; }

        /// <summary>
        /// 可否启用指数
        /// </summary>
        private bool IsEnableExp { get; set; }

        /// <summary>
        /// 可否启用负数
        /// </summary>
        private bool IsEnableNegative { get; set; }

        /// <summary>
        /// 范围描述
        /// </summary>
        private string RangeDes { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        private object KeyboardTitle { get; set; }

        /// <summary>
        /// 键盘模式
        /// </summary>
        private KeyboardPattern CurrentPattern
        {
            get { return _currentPattern; }
            // Assigning the pattern reloads the layout, so constructors assign it after setting
            // the title, range and flags that PatternLoad reads.
            set
            {
                _currentPattern = value;
                PatternLoad();
            }
        }

        private bool IsPassWord { get; set; }
        private bool IsCanEmpty { get; set; }
        /// <summary>
        /// Only the plain-number constructor overrides this, and only in password mode; when true
        /// the typed digits are hashed before comparison.
        /// </summary>
        private bool IsEncrypt = true;
        /// <summary>
        /// Applied as MaxLength to the input boxes on load and used by AddInputSingle to cut
        /// inserted text that would not fit.
        /// </summary>
        private int MaxLength { get; set; } = 16;

        #endregion Layout

        #endregion Property

        #endregion Values

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        private DigitalKeyboardOld()
        {
            // Named controls must exist before the public constructors touch them, which is why
            // every public constructor chains to this one.
            InitializeComponent();
            // Event wiring, initial text and focus are deferred to Loaded because they depend on
            // the pattern the chaining constructor sets afterwards.
            this.Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// 范围数值键盘构造函数
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="keyboardValueRange">数值范围</param>
        /// <param name="currentValue">当前值</param>
        /// <param name="accuracy">精确位数</param>
        /// <param name="isEnableExp">是否可用指数</param>
        public DigitalKeyboardOld(object title, ValueRangeType keyboardValueRange, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isCanEmpty = false,string hintType="")
            : this()
        {
            CurrentValue = currentValue;
            KeyboardValueRange = keyboardValueRange;
            // The description shown in KBRange comes from the range as passed in; this constructor
            // does not round the limits.
            RangeDes = keyboardValueRange.ToString();
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            IsCanEmpty=isCanEmpty;
            // Runs before the pattern is set so an Accuracy of 0 has already disabled the dot key
            // and a positive Accuracy has rounded the starting value.
            FormatCurrentValue();
            // PatternLoad reads KeyboardValueRange here, disabling the sign key when LowerValue is
            // zero or above.
            CurrentPattern = KeyboardPattern.Range;
            // Only a non-empty hintType turns on the hint and binds ShowHintCommand to ShowHint.
            if (!string.IsNullOrEmpty(hintType))
            {
                IsShowHint = true;
                HintType = hintType;
                ShowHintCommand = new PrinoTo.Windows.Mvvm.DelegateCommand(ShowHint);
            }
        }

        private void ShowHint()
        {
            // Any other hint type makes this command do nothing.
            if (HintType == "AltitudeDiff")
            {
                AltitudeDiffHint hint = new AltitudeDiffHint();
                hint.ShowDialog();
            }
        }

        /// <summary>
        /// 数值键盘构造函数
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="currentValue">当前值</param>
        /// <param name="accuracy">精确位数</param>
        /// <param name="isEnableExp">是否可用指数</param>
        public DigitalKeyboardOld(object title, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isPassWord = false, bool isEnableNegative = true, bool isCanEmpty = false, List<string> checkPasswords = null, bool isEncrypt = true,string hintInfo="")
            : this()
        {
            CurrentValue = currentValue;
            KeyboardTitle = title;
            IsPassWord = isPassWord;
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            IsEnableNegative = isEnableNegative;
            IsCanEmpty = isCanEmpty;
            HintInfo = hintInfo;
            // Rounding or disabling the dot happens before the pattern is applied, as in the range
            // constructor.
            FormatCurrentValue();
            // In password mode CurrentValue keeps the real digits while InputBoxInit shows only
            // mask symbols; the accepted list and hashing flag matter only in this mode.
            if (IsPassWord)
            {
                CurrentPattern = KeyboardPattern.OnlyDigitalPassWord;
                CheckPasswords = checkPasswords;
                IsEncrypt = isEncrypt;
            }
            else
            {
                CurrentPattern = KeyboardPattern.OnlyDigital;
            }
        }

        /// <summary>
        /// 带IP视图键盘
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="value">当前值</param>
        public DigitalKeyboardOld(object title, string value)
            : this()
        {
            KeyboardTitle = title;
            CurrentValue = value;
            Regex check = new Regex(_ipv4AddressCheck);
            // Regex.IsMatch throws on a null value, so callers must pass a string; any
            // non-matching text is replaced by the default address.
            if (!check.IsMatch(CurrentValue))
            {
                CurrentValue = _ipv4DefauleValue;
            }
            CurrentPattern = KeyboardPattern.IPV4;
        }

        /// <summary>
        /// 带单位键盘
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="currentValue">当前值</param>
        public DigitalKeyboardOld(object title, PrinoToTimeSpan currentValue, bool isCanChangeUnit = true)
            : this()
        {
            KeyboardTitle = title;
            KeyboardValueRange = new ValueRangeType(1, double.NaN, string.Empty, true, true);

            // A null span offers the unit list built around seconds and selects seconds; otherwise
            // the box starts with its numeric value.
            if (currentValue != null)
            {
                CurrentValue = currentValue.TimeValue.ToString();

                // When the unit may not change, the combo box lists only the span's current unit.
                if (isCanChangeUnit)
                {
                    UnitListComBox.ItemsSource = TimeUnit.GetTypeList(currentValue.TimeUnitID);
                }
                else
                {
                    UnitListComBox.ItemsSource = new List<TimeUnit> { currentValue.TimeUnit };
                }
            }
            else
            {
                UnitListComBox.ItemsSource = TimeUnit.GetTypeList(TimeUnit.Second.Id);
            }
            // A null span or one whose unit reports IsUnknown falls back to selecting seconds.
            if (currentValue == null || currentValue.TimeUnit.IsUnknown())
            {
                UnitListComBox.SelectedItem = TimeUnit.Second;
            }
            else
            {
                UnitListComBox.SelectedItem = currentValue.TimeUnit;
            }

            CurrentPattern = KeyboardPattern.Time;
        }

        /// <summary>
        /// unit范围控件
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="keyboardValueRange">最大最小值</param>
        public DigitalKeyboardOld(object title, KeyboardUnitRange keyboardValue, ValueRangeType keyboardValueRange, int accuracy = -1, bool isEnableExp = false)
                 : this()
        {
            // Accuracy must be stored before FormatLimitValue, since both overloads switch on it
            // to round or disable the dot.
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            KeyboardValueRange = FormatLimitValue(keyboardValueRange);
            RangeDes = keyboardValueRange.ToString();
            // The incoming range must not be null, because its rounded Lower and Upper are written
            // into the two boxes right away.
            RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            RangeSpanMinInput.Text = RangeUnitKeyBoardReturnValue.Lower.ToString();
            RangeSpanMaxInput.Text = RangeUnitKeyBoardReturnValue.Upper.ToString();
            CurrentPattern = KeyboardPattern.UnitRange;
        }

        /// <summary>
        /// The given unit string is only displayed; the three dimensions are shown as their
        /// ToString text and parsed again on confirm.
        /// </summary>
        public DigitalKeyboardOld(object title, PrinoTo.Core.SpaceAreaSize spaceAreaSize, string unit)
            : this()
        {
            KeyboardTitle = title;
            SpaceAreaSizeLong.Text = spaceAreaSize.Long.ToString();
            SpaceAreaSizeWidth.Text = spaceAreaSize.Width.ToString();
            SpaceAreaSizeHeight.Text = spaceAreaSize.Height.ToString();
            SpaceAreaSizeUnit.Text = unit;
            CurrentPattern = KeyboardPattern.SpaceAreaSize;
        }
        #endregion Constructor

        #region Event-Handle

        #region Window

        /// <summary>
        /// 窗口加载完成事件
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // UnitValue and Time share one single-box init, and the three plain patterns share
            // InputBoxInit.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    InputBoxInit();
                    break;
                case KeyboardPattern.IPV4:
                    IPV4InputInit();
                    break;
                case KeyboardPattern.UnitValue:
                case KeyboardPattern.Time:
                    UnitValueInputInit();
                    break;
                case KeyboardPattern.SpaceAreaSize:
                    SpaceAreaSizeInputInit();
                    break;
                case KeyboardPattern.UnitRange:
                    UnitRangeInputInit();
                    break;

            }
        }

        /// <summary>
        /// Both range boxes share the same key and focus handlers; focus starts on the minimum box,
        /// so typed keys go there first.
        /// </summary>
        private void UnitRangeInputInit()
        {
            RangeSpanMinInput.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMaxInput.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMinInput.GotFocus += UnitRangeInputGotFocus;
            RangeSpanMaxInput.GotFocus += UnitRangeInputGotFocus;
            RangeSpanMinInput.Focus();
            RangeSpanMinInput.MaxLength = MaxLength;
            RangeSpanMaxInput.MaxLength = MaxLength;
        }
        /// <summary>
        /// Length is focused first; AddInputSpaceAreaSizeInput and GetSpaceAreaSizeTextBox follow
        /// whichever of the three boxes has focus.
        /// </summary>
        private void SpaceAreaSizeInputInit()
        {
            SpaceAreaSizeLong.PreviewKeyDown += EIBPreviewKeyDown;
            SpaceAreaSizeWidth.PreviewKeyDown += EIBPreviewKeyDown;
            SpaceAreaSizeHeight.PreviewKeyDown += EIBPreviewKeyDown;
            SpaceAreaSizeLong.GotFocus += UnitRangeInputGotFocus;
            SpaceAreaSizeWidth.GotFocus += UnitRangeInputGotFocus;
            SpaceAreaSizeHeight.GotFocus += UnitRangeInputGotFocus;
            SpaceAreaSizeLong.Focus();
            SpaceAreaSizeLong.MaxLength = MaxLength;
            SpaceAreaSizeWidth.MaxLength = MaxLength;
            SpaceAreaSizeHeight.MaxLength = MaxLength;
        }
        /// <summary>
        /// EIBGotFocus selects the whole value on first focus, so the first digit typed replaces
        /// the starting value.
        /// </summary>
        private void UnitValueInputInit()
        {
            UnitValueInput.PreviewKeyDown += EIBPreviewKeyDown;
            UnitValueInput.GotFocus += EIBGotFocus;
            UnitValueInput.Text = CurrentValue;
            UnitValueInput.Focus();
        }

        private void IPV4InputInit()
        {
            IPV4Input1.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input2.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input3.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input4.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input1.GotFocus += IPV4InputGotFocus;
            IPV4Input2.GotFocus += IPV4InputGotFocus;
            IPV4Input3.GotFocus += IPV4InputGotFocus;
            IPV4Input4.GotFocus += IPV4InputGotFocus;

            // The constructor's regex check guarantees four parts here, so indexes 0 to 3 are
            // present.
            string[] ipElements = CurrentValue.Split(_ipv4Separator);
            IPV4Input1.Text = ipElements[0];
            IPV4Input2.Text = ipElements[1];
            IPV4Input3.Text = ipElements[2];
            IPV4Input4.Text = ipElements[3];

            IPV4Input1.GotFocus += IPV4InputGotFocus;
            IPV4Input2.GotFocus += IPV4InputGotFocus;
            IPV4Input3.GotFocus += IPV4InputGotFocus;
            IPV4Input4.GotFocus += IPV4InputGotFocus;

            // Focus on the first octet means digits go there first; AddInputIPV4 falls back to the
            // fourth box only when none is focused.
            IPV4Input1.Focus();
        }

        private void InputBoxInit()
        {
            InputBox.PreviewKeyDown += EIBPreviewKeyDown;
            InputBox.GotFocus += EIBGotFocus;

            // One mask symbol is shown per stored character, e.g. a CurrentValue of "1234"
            // displays four symbols.
            if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                string replaceStr = string.Empty;
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    replaceStr += _replaceSymbol;
                }
                InputBox.Text = replaceStr;
            }
            else
            {
                InputBox.Text = CurrentValue.ToString();
            }
            InputBox.Focus();
            // MaxLength is set after the text, and in WPF it limits only user input, so a longer
            // starting value is not cut.
            InputBox.MaxLength = MaxLength;
        }

        #endregion Window

        #region Handler

        #region TextBoxBaseHandler

        /// <summary>
        /// 范围输入框获取焦点
        /// </summary>
        /// <param name="sender">输入对象</param>
        /// <param name="e">路由事件</param>
        private void UnitRangeInputGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all lets the next key replace the box's value, and hiding the error clears
            // the prompt left by a failed confirm.
            TextBox box = sender as TextBox;
            box.SelectAll();
            ErrorPromptText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// IP输入框获取焦点
        /// </summary>
        /// <param name="sender">输入对象</param>
        /// <param name="e">路由事件</param>
        private void IPV4InputGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            box.SelectAll();
            ErrorPromptText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// EIBGot焦点
        /// </summary>
        private void EIBGotFocus(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so only the first focus selects all; later refocusing
            // keeps the caret where the user left it.
            TextBox box = (sender as TextBox);
            box.SelectAll();
            box.GotFocus -= EIBGotFocus;
            ErrorPromptText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 输入框按键处理
        /// </summary>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Maps physical keys to the same tokens the on-screen buttons send, so both inputs
            // share IdentifyKeyContent; keys not listed are ignored.
            object obj = null;

            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    obj = _zero;
                    break;

                case Key.D1:
                case Key.NumPad1:
                    obj = "1";
                    break;

                case Key.D2:
                case Key.NumPad2:
                    obj = "2";
                    break;

                case Key.D3:
                case Key.NumPad3:
                    obj = "3";
                    break;

                case Key.D4:
                case Key.NumPad4:
                    obj = "4";
                    break;

                case Key.D5:
                case Key.NumPad5:
                    obj = "5";
                    break;

                case Key.D6:
                case Key.NumPad6:
                    obj = "6";
                    break;

                case Key.D7:
                case Key.NumPad7:
                    obj = "7";
                    break;

                case Key.D8:
                case Key.NumPad8:
                    obj = "8";
                    break;

                case Key.D9:
                case Key.NumPad9:
                    obj = "9";
                    break;

                case Key.Decimal:
                case Key.OemPeriod:
                    obj = _dot;
                    break;

                // Every plus or minus key, on the main keyboard or the numpad, becomes the sign
                // toggle, never a literal character.
                case Key.Add:
                case Key.Subtract:
                case Key.OemPlus:
                case Key.OemMinus:
                    obj = _plusSpritMinus;
                    break;

                // Backspace edits the sender directly and leaves obj null, so IdentifyKeyContent
                // is not called for it.
                case Key.Back:
                    SubtractInputStr(sender as TextBox);
                    break;

                case Key.Return:
                    // Enter is wrapped in an Image tagged "Enter" so it takes the same path as the
                    // on-screen Enter button, whose content is an Image.
                    obj = new Image() { Tag = "Enter" };
                    break;

                case Key.Left:
                    // Arrow keys move the caret one place within the sender, stopping at either
                    // end, without going through the token path.
                    if ((sender as TextBox).CaretIndex > 0) (sender as TextBox).CaretIndex--;
                    break;

                case Key.Right:
                    if ((sender as TextBox).CaretIndex < (sender as TextBox).Text.Length) (sender as TextBox).CaretIndex++;
                    break;

                case Key.E:
                    obj = _expSymbol;
                    break;

                case Key.C:
                    obj = "C";
                    break;

                default:
                    break;
            }

            if (!object.Equals(obj, null))
            {
                IdentifyKeyContent(obj);
            }

            // Marking every key handled stops the TextBox from inserting characters itself, so all
            // text changes go through the handlers.
            e.Handled = true;
        }
        #endregion TextBoxBaseHandler

        /// <summary>
        /// String content is a character or command token; Image content is matched by its Tag, and
        /// only "Enter" is acted on here.
        /// </summary>
        private void IdentifyKeyContent(object keyContent)
        {
            if (keyContent.GetType() == typeof(string))
            {
                switch (keyContent.ToString())
                {
                    case _expSymbol:
                        ExpHandler();
                        break;

                    case _dot:
                        DotHandler();
                        break;

                    case _plusSpritMinus:
                        PlusSpritMinusHandler();
                        break;

                    case "C":
                        RemoveAllHandler();
                        break;

                    // Digits and any other string not matched above are inserted by AddInputStr
                    // into the box chosen by the current pattern.
                    default:
                        AddInputStr(keyContent.ToString());
                        break;
                }
                // Any string key hides the error prompt, so the message vanishes as soon as the
                // user edits after a failed confirm.
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                Image tmpImage = keyContent as Image;
                switch (tmpImage.Tag as string)
                {
                    case "Enter":
                        Confirm();
                        break;
                }
            }
        }

        /// <summary>
        /// 添加输入的字符
        /// </summary>
        /// <param name="addStr">输入的字符</param>
        private void AddInputStr(string addStr)
        {
            // Routes the text to the box that belongs to the current pattern; OnlyDigital,
            // password and Range all use InputBox.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                AddInputIPV4(addStr);
            }
            else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
            {
                AddInputSingle(addStr, UnitValueInput);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                AddInputUnitRangeInput(addStr);
            }
            else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
            {
                AddInputSpaceAreaSizeInput(addStr);
            }
            else
            {
                AddInputSingle(addStr, InputBox);
            }
        }

        private void AddInputSingle(string addStr, TextBox textBox)
        {
            // The caret is read before the selection is removed, and the selection is assumed to
            // start at the caret when it is cut.
            int currentCareIndex = textBox.CaretIndex;
            textBox.Foreground = (SolidColorBrush)Application.Current.Resources["PrinoToTitleColor"];
            if (!textBox.SelectedText.Equals(string.Empty))
            {
                int selectLength = textBox.SelectedText.Length;
                // In password mode the stored digits are cut at the same place as the mask symbols
                // so both stay aligned.
                if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord && CurrentValue.Length > currentCareIndex)
                {
                    CurrentValue = CurrentValue.Remove(currentCareIndex, Math.Min(selectLength, CurrentValue.Length - currentCareIndex));
                }
                textBox.Text = textBox.Text.Remove(currentCareIndex, selectLength);
            }

            // With MaxLength 16 and "123.45" in the box, room is 10, raised to 11 because a box
            // holding a dot gets one extra place; a longer addStr is cut to that length, and a
            // full box ignores the key.
            if (!object.Equals(textBox.MaxLength, 0))
            {
                if (textBox.Text.Length < textBox.MaxLength)
                {
                    int count = textBox.MaxLength - textBox.Text.Length;
                    if (textBox.Text.Contains("."))
                    {
                        count = count + 1;
                    }
                    if (addStr.Length > count)
                    {
                        addStr = addStr.Remove(count);
                    }
                }
                else
                {
                    return;
                }

            }

            // In Range mode a lone "0" is replaced rather than extended, so "0" then "5" gives
            // "5", while a dot or exponent text is inserted to give "0." or "0.E+".
            if (CurrentPattern == KeyboardPattern.Range)
            {
                if (textBox.Text == _zero && !addStr.Contains(_ESymbol) && addStr != _dot)
                {
                    textBox.Text = addStr;
                }
                else
                {
                    textBox.Text = textBox.Text.Insert(currentCareIndex, addStr);
                }
            }
            else if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                // The real characters go into CurrentValue and the same number of mask symbols go
                // into the box at the same index.
                string replaceStr = string.Empty;
                for (int i = 0; i < addStr.Length; i++)
                {
                    replaceStr += _replaceSymbol;
                }
                CurrentValue = CurrentValue.Insert(currentCareIndex, addStr);
                textBox.Text = textBox.Text.Insert(currentCareIndex, replaceStr);
            }
            else
            {
                textBox.Text = textBox.Text.Insert(currentCareIndex, addStr);
            }

            // Places the caret right after the inserted text, e.g. inserting "E+" at index 3
            // leaves the caret at 5.
            textBox.CaretIndex = currentCareIndex + addStr.Length;
        }

        /// <summary>
        /// Text goes to the minimum box only while it has focus; in every other case it goes to the
        /// maximum box.
        /// </summary>
        private void AddInputUnitRangeInput(string addStr)
        {
            if (RangeSpanMinInput.IsFocused)
            {
                AddInputSingle(addStr, RangeSpanMinInput);
            }
            else
            {
                AddInputSingle(addStr, RangeSpanMaxInput);
            }
        }

        /// <summary>
        /// When none of the three boxes has focus, the text is dropped.
        /// </summary>
        private void AddInputSpaceAreaSizeInput(string addStr)
        {
            if (SpaceAreaSizeLong.IsFocused)
            {
                AddInputSingle(addStr, SpaceAreaSizeLong);
            }
            else if (SpaceAreaSizeHeight.IsFocused)
            {
                AddInputSingle(addStr, SpaceAreaSizeHeight);
            }
            else if (SpaceAreaSizeWidth.IsFocused)
            {
                AddInputSingle(addStr, SpaceAreaSizeWidth);
            }
        }


        /// <summary>
        /// IP添加字符
        /// </summary>
        /// <param name="addStr">字符</param>
        private void AddInputIPV4(string addStr)
        {
            // The focused octet box receives the input, falling back to the fourth box when none
            // is focused.
            List<TextBox> iPBoxList = GetIPV4InputBoxes();
            TextBox currentBox = iPBoxList.FirstOrDefault(p => p.IsFocused);
            if (currentBox == null)
            {
                currentBox = iPBoxList.FirstOrDefault(p => p.Name == _ipv4NameFour);
            }
            int currentIndex = Convert.ToInt32(currentBox.Name.Replace(_ipv4NameBase, string.Empty));

            // Only a single digit is inserted; dots and direction tokens only move focus below.
            Regex checkNumber = new Regex(@"^(\d){1}$");
            if (checkNumber.IsMatch(addStr))
            {
                int currentCareIndex = currentBox.CaretIndex;
                if (currentBox.SelectedText != string.Empty)
                {
                    int selectLength = currentBox.SelectedText.Length;
                    currentBox.Text = currentBox.Text.Remove(currentCareIndex, selectLength);
                }
                // The digit is inserted and the result parsed as an integer, which drops leading
                // zeros ("0" then "7" gives "7") and clamps above 255.
                if (currentBox.Text.Length < _ipv4ValueMaxLength)
                {
                    int value = Convert.ToInt32(currentBox.Text.Insert(currentCareIndex, addStr));
                    if (value > _ipv4ValueMax)
                    {
                        value = _ipv4ValueMax;
                    }
                    currentBox.Text = value.ToString();
                    currentBox.CaretIndex = currentCareIndex + addStr.Length;
                }
            }

            // Focus moves forward on a dot, the enter token, the Right token, or a digit that
            // leaves the box at three characters; typing into a full box therefore moves on
            // without changing it, and moving past the fourth box wraps to the first.
            if (addStr == _dot || (checkNumber.IsMatch(addStr) && currentBox.Text.Length == _ipv4ValueMaxLength) || addStr == _enterSymbol || addStr == _ipv4Right)
            {
                if (currentIndex < _ipv4InputNumberMax)
                {
                    currentIndex = currentIndex + 1;
                }
                else if (currentIndex == _ipv4InputNumberMax)
                {
                    currentIndex = _ipv4InputNumberMin;
                }
                iPBoxList.FirstOrDefault(p => p.Name == _ipv4NameBase + currentIndex.ToString()).Focus();
            }
            else if (addStr == _ipv4Left)
            {
                if (currentIndex > _ipv4InputNumberMin)
                {
                    currentIndex = currentIndex - 1;
                }
                else if (currentIndex == _ipv4InputNumberMin)
                {
                    currentIndex = _ipv4InputNumberMax;
                }
                iPBoxList.FirstOrDefault(p => p.Name == _ipv4NameBase + currentIndex.ToString()).Focus();
            }
        }

        /// <summary>
        /// 减少输入的字符
        /// </summary>
        /// <param name="textBox">输入框</param>
        private void SubtractInputStr(TextBox textBox)
        {
            // With no selection the character before the caret is removed; with a selection the
            // selected text from the caret onward is removed and the caret stays put.
            int currentCareIndex = textBox.CaretIndex;
            if (textBox.SelectedText.Equals(string.Empty))
            {
                if (currentCareIndex > 0)
                {
                    // Password mode removes the matching stored digit so CurrentValue stays
                    // aligned with the mask symbols.
                    if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord && CurrentValue.Length >= currentCareIndex)
                    {
                        CurrentValue = CurrentValue.Remove(currentCareIndex - 1, 1);
                    }
                    textBox.Text = textBox.Text.Remove(currentCareIndex - 1, 1);
                    textBox.CaretIndex = currentCareIndex - 1;
                }
            }
            else
            {
                int selectLength = textBox.SelectedText.Length;
                if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord && CurrentValue.Length > currentCareIndex)
                {
                    CurrentValue = CurrentValue.Remove(currentCareIndex, Math.Min(selectLength, CurrentValue.Length - currentCareIndex));
                }
                textBox.Text = textBox.Text.Remove(currentCareIndex, selectLength);
                textBox.CaretIndex = currentCareIndex;
            }
            // An emptied octet box is refilled with "0" and the caret moved after it, so an IPv4
            // box is never left blank.
            if (CurrentPattern == KeyboardPattern.IPV4 && textBox.Text == string.Empty)
            {
                textBox.Text = 0.ToString();
                textBox.CaretIndex++;
            }
        }

        /// <summary>
        /// 减少输入的字符
        /// </summary>
        /// <param name="token">取消标记</param>
        private void SubtractInputStrInMainThread(CancellationToken token)
        {
            // Runs on a pool thread from LeftButtonDown; the target box is picked once on the UI
            // thread, since controls can only be touched there.
            int dicreatePercent = 50;
            int tempMillisecondsTimeout = 200;
            string inputStr = string.Empty;
            TextBox textBox = InputBox;
            Dispatcher.Invoke(() =>
            {
                if (CurrentPattern == KeyboardPattern.IPV4)
                {
                    List<TextBox> iPBoxList = GetIPV4InputBoxes();
                    textBox = iPBoxList.FirstOrDefault(p => p.IsFocused) ?? iPBoxList.FirstOrDefault(p => p.Name == _ipv4NameFour);
                }
                else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
                {
                    textBox = UnitValueInput;
                }
                else if (CurrentPattern == KeyboardPattern.UnitRange)
                {
                    textBox = GetUnitRangeFoucsTextBox();
                }
                else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
                {
                    textBox = GetSpaceAreaSizeTextBox();
                }
            });
            // Each pass deletes one character on the UI thread, then waits 200, 150, 100 and then
            // 50 ms for every later pass, so holding the button speeds up.
            while (true)
            {
                Dispatcher.Invoke(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    SubtractInputStr(textBox);
                    inputStr = textBox.Text;
                    // The loop cancels itself once the box is empty; IPv4 boxes are refilled with
                    // "0", so there it runs until the button is released.
                    if (inputStr.Equals(string.Empty)) removeKeyTokenSource.Cancel();
                });
                // Checked again after the UI step so a cancel seen during it ends the loop before
                // the next sleep.
                if (token.IsCancellationRequested) return;
                Thread.Sleep(tempMillisecondsTimeout);
                if (tempMillisecondsTimeout > 50) tempMillisecondsTimeout -= dicreatePercent;
            }
        }

        /// <summary>
        /// 左移输入的字符
        /// </summary>
        /// <param name="token">取消标记</param>
        private void LeftMoveCareIndexThread(CancellationToken token)
        {
            // Same timing as the backspace loop; the target box is looked up on every pass, so a
            // focus change while holding takes effect.
            int dicreatePercent = 50;
            int tempMillisecondsTimeout = 200;
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (CurrentPattern == KeyboardPattern.IPV4)
                    {
                        // In IPv4 mode each step moves focus to the previous octet box, wrapping
                        // around, and never cancels by itself.
                        AddInputIPV4(_ipv4Left);
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
                    {
                        textBox = UnitValueInput;
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex = textBox.CaretIndex - 1;
                        }
                        // Stops repeating once the caret reaches the start of the text.
                        if (textBox.CaretIndex == 0) leftMoveCareIndexTokenSource.Cancel();
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitRange)
                    {
                        textBox = GetUnitRangeFoucsTextBox();
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex = textBox.CaretIndex - 1;
                        }
                        if (textBox.CaretIndex == 0) leftMoveCareIndexTokenSource.Cancel();
                    }
                    else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
                    {
                        textBox = GetSpaceAreaSizeTextBox();
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex = textBox.CaretIndex - 1;
                        }
                        if (textBox.CaretIndex == 0) leftMoveCareIndexTokenSource.Cancel();
                    }
                    else
                    {
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex = textBox.CaretIndex - 1;
                        }
                        if (textBox.CaretIndex == 0) leftMoveCareIndexTokenSource.Cancel();
                    }
                });
                if (token.IsCancellationRequested) return;
                Thread.Sleep(tempMillisecondsTimeout);
                if (tempMillisecondsTimeout > 50) tempMillisecondsTimeout -= dicreatePercent;
            }
        }

        /// <summary>
        /// 右移输入的字符
        /// </summary>
        /// <param name="token">取消标记</param>
        private void RightMoveCareIndexThread(CancellationToken token)
        {
            // Mirrors the left loop: each step moves the caret one place right, or moves to the
            // next octet box in IPv4 mode.
            int dicreatePercent = 50;
            int tempMillisecondsTimeout = 200;
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (CurrentPattern == KeyboardPattern.IPV4)
                    {
                        AddInputIPV4(_ipv4Right);
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
                    {
                        textBox = UnitValueInput;
                        textBox.CaretIndex = textBox.CaretIndex + 1;
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitRange)
                    {
                        textBox = GetUnitRangeFoucsTextBox();
                        textBox.CaretIndex = textBox.CaretIndex + 1;
                    }
                    else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
                    {
                        textBox = GetSpaceAreaSizeTextBox();
                        textBox.CaretIndex = textBox.CaretIndex + 1;
                    }
                    else
                    {
                        textBox.CaretIndex = textBox.CaretIndex + 1;
                    }
                    // The loop cancels itself once the caret is at the end of the box's text.
                    if (textBox.CaretIndex == textBox.Text.Length) rightMoveCareIndexTokenSource.Cancel();
                });
                if (token.IsCancellationRequested) return;
                Thread.Sleep(tempMillisecondsTimeout);
                if (tempMillisecondsTimeout > 50) tempMillisecondsTimeout -= dicreatePercent;
            }
        }

        #region 特殊按键加载
        /// <summary>
        /// 小数点按钮
        /// </summary>
        private void DotHandler()
        {
            // At most one dot is allowed per box, and only while the dot key is enabled; Accuracy
            // 0, password and Time modes disable it.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;

                case KeyboardPattern.UnitValue:
                case KeyboardPattern.Time:
                    if (Dot.IsEnabled && !UnitValueInput.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;

                case KeyboardPattern.SpaceAreaSize:
                    if (Dot.IsEnabled && !GetSpaceAreaSizeTextBox().Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;

                case KeyboardPattern.UnitRange:
                    TextBox needBox = RangeSpanMinInput;
                    if (RangeSpanMaxInput.IsFocused)
                    {
                        needBox = RangeSpanMaxInput;
                    }
                    if (Dot.IsEnabled && !needBox.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;

                // In IPv4 mode the dot never becomes text; AddInputIPV4 uses it only to move to
                // the next octet box.
                case KeyboardPattern.IPV4:
                    AddInputIPV4(_dot);
                    break;
            }
        }

        /// <summary>
        /// 指数按钮
        /// </summary>
        private void ExpHandler()
        {
            // Allows one exponent per value, checking InputBox for an existing "E" and dot before
            // AddInputStr routes the text by pattern.
            if (ExpButton.IsEnabled && !InputBox.Text.Contains(_ESymbol))
            {
                if (!InputBox.Text.Contains(_dot))
                {
                    AddInputStr(_dotEPlus);
                }
                else
                {
                    AddInputStr(_EPlus);
                }
            }
        }

        /// <summary>
        /// 判断插入方向
        /// </summary>
        /// <param name="orderTextBox">插入对象</param>
        private void PlusSpritMinusInstert(TextBox orderTextBox)
        {
            // Toggles the sign of the exponent when the caret is after an "E", and the sign of the
            // whole value otherwise; nothing happens while the sign key is disabled.
            if (PlusOrMinus.IsEnabled)
            {
                int careIndex = orderTextBox.CaretIndex;
                if (!orderTextBox.SelectedText.Equals(string.Empty))
                {
                    int textLeng = orderTextBox.SelectedText.Length;
                    orderTextBox.Text = orderTextBox.Text.Remove(careIndex, textLeng);
                }
                // Only the text before the caret is checked, so the caret position decides which
                // sign is toggled.
                string compareText = orderTextBox.Text.Substring(0, careIndex);
                if (compareText.Contains(_ESymbol))
                {
                    int expStartIndex = orderTextBox.Text.IndexOf(_ESymbol);
                    string expStr = orderTextBox.Text.Substring(expStartIndex + 1);
                    string valueStr = orderTextBox.Text.Substring(0, expStartIndex + 1);
                    // The exponent part is everything after the first "E": "1.2E+3" becomes
                    // "1.2E-3" and back, and a bare "1.2E3" becomes "1.2E-3" with the caret moved
                    // one place right.
                    if (expStr.StartsWith(_plus))
                    {
                        expStr = expStr.Replace(_plus, _minus);
                    }
                    else if (expStr.StartsWith(_minus))
                    {
                        expStr = expStr.Replace(_minus, _plus);
                    }
                    else
                    {
                        expStr = _minus + expStr;
                        careIndex = careIndex + 1;
                    }
                    orderTextBox.Text = valueStr + expStr;
                }
                else
                {
                    // A leading minus is removed ("-5" to "5", caret one left); a lone "0" becomes
                    // "-" so the next digit gives a negative number; any other text gets a minus
                    // prefix with the caret one right.
                    if (orderTextBox.Text.StartsWith(_minus))
                    {
                        orderTextBox.Text = orderTextBox.Text.Remove(0, 1);
                        if (careIndex > 0) careIndex = careIndex - 1;
                    }
                    else if (orderTextBox.Text == _zero)
                    {
                        orderTextBox.Text = _minus;
                    }
                    else
                    {
                        orderTextBox.Text = _minus + orderTextBox.Text;
                        careIndex = careIndex + 1;
                    }
                }
                orderTextBox.CaretIndex = careIndex;
            }
        }

        /// <summary>
        /// ±按钮
        /// </summary>
        private void PlusSpritMinusHandler()
        {
            // SpaceAreaSize and IPv4 fall through to InputBox, but PatternLoad disables the sign
            // key in both, so PlusSpritMinusInstert does nothing there.
            if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
            {
                PlusSpritMinusInstert(UnitValueInput);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                if (RangeSpanMinInput.IsFocused)
                {
                    PlusSpritMinusInstert(RangeSpanMinInput);
                }
                else
                {
                    PlusSpritMinusInstert(RangeSpanMaxInput);
                }
            }
            else
            {
                PlusSpritMinusInstert(InputBox);
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        private void RemoveAllHandler()
        {
            // IPv4 mode resets the focused octet box to "0" rather than emptying it, matching
            // SubtractInputStr.
            TextBox focusTextBox = InputBox;
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                List<TextBox> iPBoxList = GetIPV4InputBoxes();
                focusTextBox = iPBoxList.FirstOrDefault(p => p.IsFocused) ?? iPBoxList.FirstOrDefault(p => p.Name == _ipv4NameFour);
                focusTextBox.Text = 0.ToString();
                focusTextBox.CaretIndex++;
            }
            else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
            {
                UnitValueInput.Text = string.Empty;
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                focusTextBox = GetUnitRangeFoucsTextBox();
                focusTextBox.Text = string.Empty;
            }
            // This check is not chained to the ones above, so every pattern except SpaceAreaSize
            // also ends by clearing InputBox.
            if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
            {
                focusTextBox = GetSpaceAreaSizeTextBox();
                focusTextBox.Text = string.Empty;
            }
            else
            {
                InputBox.Text = string.Empty;
            }

        }
        #endregion 特殊按键加载
        #region 确认处理

        private void Confirm()
        {
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                // The four octet texts are joined with dots; they need no check because
                // AddInputIPV4 keeps each box at 0 to 255.
                CurrentValue = IPV4Input1.Text + _ipv4Separator + IPV4Input2.Text + _ipv4Separator + IPV4Input3.Text + _ipv4Separator + IPV4Input4.Text;
                CloseWindow(CloseButtonType.Confirm);
            }
            else if (CurrentPattern == KeyboardPattern.Time)
            {
                TimeConfirm();
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                // A failed TryParse leaves 0, so the empty-text check is what rejects blank boxes.
                double lowerValue;
                double.TryParse(RangeSpanMinInput.Text, out lowerValue);

                double upperValue;
                double.TryParse(RangeSpanMaxInput.Text, out upperValue);

                // Either box empty, or a minimum above the maximum such as min 10 and max 5, shows
                // the error and plays the error sound.
                if (string.IsNullOrEmpty(RangeSpanMinInput.Text) || string.IsNullOrEmpty(RangeSpanMaxInput.Text) || lowerValue > upperValue)
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }

                // With no existing result a new one is created without the bounds check; otherwise
                // both values must lie within KeyboardValueRange.
                if (RangeUnitKeyBoardReturnValue == null)
                {
                    RangeUnitKeyBoardReturnValue = new KeyboardUnitRange();
                }
                else if (lowerValue < KeyboardValueRange.LowerValue || upperValue > KeyboardValueRange.UpperValue)
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }
                RangeUnitKeyBoardReturnValue.Lower = lowerValue;
                RangeUnitKeyBoardReturnValue.Upper = upperValue;
                CloseWindow(CloseButtonType.Confirm);
            }
            else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
            {
                double valueLong = double.NaN;
                double valueWidth = double.NaN;
                double valueHeight = double.NaN;
                // All three dimensions must parse; the || stops at the first failure, which shows
                // the prompt and keeps the window open.
                if (!double.TryParse(SpaceAreaSizeLong.Text, out valueLong) || !double.TryParse(SpaceAreaSizeWidth.Text, out valueWidth) || !double.TryParse(SpaceAreaSizeHeight.Text, out valueHeight))
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }
                // The result always carries the unit "mm", whatever unit text was shown in
                // SpaceAreaSizeUnit.
                SpaceAreaSizeValue = new PrinoTo.Core.SpaceAreaSize(valueLong, valueWidth, valueHeight, "mm");
                CloseWindow(CloseButtonType.Confirm);
            }
            else
            {
                // The remaining patterns (plain, password, Range) are validated by CheckResult.
                bool checkResult = CheckResult();
                if (checkResult)
                {
                    CloseWindow(CloseButtonType.Confirm);
                }
                else
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    // A rejected value turns red and is selected, so the next key replaces it;
                    // AddInputSingle resets the colour on the next insert.
                    InputBox.Foreground = Brushes.Red;
                    InputBox.CaretIndex = InputBox.Text.Length;
                    InputBox.SelectAll();
                    SoundHelper.PlayErrorAudio();
                }
            }
        }

        /// <summary>
        /// The time must be a whole number above zero, e.g. "15" with minutes selected; text that
        /// is not an integer only plays the error sound.
        /// </summary>
        private void TimeConfirm()
        {
            int timeValue;
            if (int.TryParse(UnitValueInput.Text, out timeValue))
            {
                // The unit combo box is filled with TimeUnit items by the time constructor, so the
                // selection is read back as one.
                int timeIndex = (UnitListComBox.SelectedItem as TimeUnit).Id;
                if (timeValue > 0)
                {
                    TimeKeyboardReturnValue = new PrinoToTimeSpan() { TimeValue = timeValue, TimeUnitID = timeIndex };
                    CloseWindow(CloseButtonType.Confirm);
                }
                else
                {
                    UnitValueInput.Foreground = Brushes.Red;
                    UnitValueInput.CaretIndex = InputBox.Text.Length;
                    UnitValueInput.SelectAll();

                    SoundHelper.PlayErrorAudio();
                }
            }
            else
            {
                SoundHelper.PlayErrorAudio();
            }
        }

        /// <summary>
        /// Validates InputBox for the current pattern and stores the confirmed value in
        /// CurrentValue; any exception is logged as a warning and the check fails.
        /// </summary>
        private bool CheckResult()
        {
            bool checkSuccessful = false;
            try
            {
                switch (CurrentPattern)
                {
                    case KeyboardPattern.OnlyDigital:
                        double tmpValue;
                        if (double.TryParse(InputBox.Text, out tmpValue))
                        {
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            checkSuccessful = true;
                        }
                        else if (IsCanEmpty && string.IsNullOrEmpty(InputBox.Text))
                        {
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            checkSuccessful = true;
                        }
                        else
                        {
                            checkSuccessful = false;
                        }
                        break;

                    case KeyboardPattern.OnlyDigitalPassWord:
                        if (string.IsNullOrEmpty(InputBox.Text))
                        {
                            checkSuccessful = false;
                            CurrentValue = string.Empty;
                            return false;
                        }
                        // The stored digits are cut to the number of visible mask symbols, so
                        // CurrentValue must hold at least that many characters.
                        string tmpStr = string.IsNullOrEmpty(CurrentValue) ? string.Empty : CurrentValue.Substring(0, InputBox.Text.Length);
                        if (IsEncrypt)
                        {
                            CurrentValue = EncryptHelper.SHA1Encrypt(tmpStr);
                        }
                        else
                        {
                            CurrentValue = tmpStr;
                        }
                        // The stored or hashed value must appear in CheckPasswords; on failure
                        // CurrentValue is cleared, so ReturnValue never exposes typed digits.
                        if (CheckPasswords != null && CheckPasswords.Contains(CurrentValue))
                        {
                            checkSuccessful = true;
                        }
                        else
                        {
                            checkSuccessful = false;
                            CurrentValue = string.Empty;
                        }
                        break;

                    case KeyboardPattern.Range:

                        string checkValueStr = InputBox.Text;
                        double checkValue;
                        // The range's Contains decides membership; the cast to decimal throws for
                        // values beyond decimal's range, such as "1E+30", and that exception ends
                        // in the catch, so the check fails.
                        if (double.TryParse(checkValueStr, out checkValue))
                        {
                            if (KeyboardValueRange.Contains((decimal)checkValue))
                            {
                                checkSuccessful = true;
                                CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            }
                        }
                        else if (string.IsNullOrEmpty(checkValueStr) && IsCanEmpty)
                        {
                            checkSuccessful = true;
                            CurrentValue = string.Empty;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"{ex.Message}");
            }
            return checkSuccessful;
        }

        #endregion 确认处理

        /// <summary>
        /// 获取所有的IP输入框
        /// </summary>
        /// <returns>输入框的集合</returns>
        private List<TextBox> GetIPV4InputBoxes()
        {
            // Collects only direct children whose exact type is TextBox, in layout order, so their
            // names must follow the IPV4Input1 to IPV4Input4 pattern.
            UIElementCollection childGrids = IPV4InputBox.Children;
            List<TextBox> iPBoxList = new List<TextBox>();
            for (int i = 0; i < childGrids.Count; i++)
            {
                if (childGrids[i].GetType() == typeof(TextBox))
                {
                    iPBoxList.Add(childGrids[i] as TextBox);
                }
            }
            return iPBoxList;
        }

        /// <summary>
        /// The maximum box is returned only while focused; otherwise the minimum box is used.
        /// </summary>
        private TextBox GetUnitRangeFoucsTextBox()
        {
            if (RangeSpanMaxInput.IsFocused)
            {
                return RangeSpanMaxInput;
            }
            else
            {
                return RangeSpanMinInput;
            }
        }

        /// <summary>
        /// Checks Long and then Height, and returns Width when neither has focus, so Width is the
        /// default target.
        /// </summary>
        private TextBox GetSpaceAreaSizeTextBox()
        {
            if (SpaceAreaSizeLong.IsFocused)
            {
                return SpaceAreaSizeLong;
            }
            else if (SpaceAreaSizeHeight.IsFocused)
            {
                return SpaceAreaSizeHeight;
            }
            else
            {
                return SpaceAreaSizeWidth;
            }
        }

        #region ClickHandler

        /// <summary>
        /// 按键按下
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">路由事件参数</param>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // Button content is a string for character and command keys and an Image for Enter,
            // which IdentifyKeyContent tells apart by type.
            var curentButton = sender as Button;
            IdentifyKeyContent(curentButton.Content);
        }

        /// <summary>
        /// 鼠标左键按下事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">鼠标左键事件参数</param>
        private void LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Image buttons tagged Backspace, LeftMove or RightMove start a repeating loop on a
            // pool thread; each press replaces the field with a new token source.
            Button currentButton = sender as Button;
            if (currentButton.Content.GetType() == typeof(Image))
            {
                switch ((currentButton.Content as Image).Tag as string)
                {
                    case "Backspace":
                        removeKeyTokenSource = new CancellationTokenSource();
                        Task.Run(() => SubtractInputStrInMainThread(removeKeyTokenSource.Token), removeKeyTokenSource.Token);
                        break;

                    case "LeftMove":
                        leftMoveCareIndexTokenSource = new CancellationTokenSource();
                        Task.Run(() => LeftMoveCareIndexThread(leftMoveCareIndexTokenSource.Token), leftMoveCareIndexTokenSource.Token);
                        break;

                    case "RightMove":
                        rightMoveCareIndexTokenSource = new CancellationTokenSource();
                        Task.Run(() => RightMoveCareIndexThread(rightMoveCareIndexTokenSource.Token), rightMoveCareIndexTokenSource.Token);
                        break;
                }

                ErrorPromptText.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 鼠标左键离开事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">鼠标左键事件参数</param>
        private void LeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Button currentButton = sender as Button;
            // Releasing the button cancels the matching loop, which stops at its next token check;
            // a null source means no press started one.
            if (currentButton.Content.GetType() == typeof(Image))
            {
                switch ((currentButton.Content as Image).Tag as string)
                {
                    case "Backspace":
                        if (removeKeyTokenSource != null) removeKeyTokenSource.Cancel();
                        break;

                    case "LeftMove":
                        if (leftMoveCareIndexTokenSource != null) leftMoveCareIndexTokenSource.Cancel();
                        break;

                    case "RightMove":
                        if (rightMoveCareIndexTokenSource != null) rightMoveCareIndexTokenSource.Cancel();
                        break;
                }
            }
        }

        /// <summary>
        /// 关闭取消按钮
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">路由事件参数</param>
        private void CloseCancle(object sender, RoutedEventArgs e)
        {
            // The cancel button closes with DialogResult false, leaving the return properties as
            // they were.
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// 关闭确认按钮
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">路由事件参数</param>
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            // The confirm button uses the same validation as the Enter key; the window stays open
            // if validation fails.
            Confirm();
        }

        #endregion ClickHandler

        #endregion Handler

        #endregion Event-Handle

        #region Method

        /// <summary>
        /// Turns keys on or off and shows the panel for the pattern; apart from the dot key in IPv4
        /// and UnitValue, it only disables keys, so a dot disabled earlier by Accuracy 0 stays off.
        /// </summary>
        private void PatternLoad()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                    ExpButton.IsEnabled = IsEnableExp;
                    PlusOrMinus.IsEnabled = IsEnableNegative;
                    break;

                case KeyboardPattern.OnlyDigitalPassWord:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    Dot.IsEnabled = false;
                    break;

                case KeyboardPattern.Range:
                    KBRange.Text = RangeDes;
                    ExpButton.IsEnabled = IsEnableExp;
                    // For a range such as 0 to 100 the lower bound is not negative, so the sign
                    // key is disabled.
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        PlusOrMinus.IsEnabled = false;
                    }
                    break;

                case KeyboardPattern.IPV4:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    Dot.IsEnabled = true;
                    IPV4Box.Visibility = Visibility.Visible;
                    break;

                case KeyboardPattern.Time:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    UnitBox.Visibility = Visibility.Visible;
                    Dot.IsEnabled = false;
                    break;

                case KeyboardPattern.UnitValue:
                    ExpButton.IsEnabled = false;
                    UnitBox.Visibility = Visibility.Visible;
                    Dot.IsEnabled = true;
                    break;

                case KeyboardPattern.UnitRange:
                    KBRange.Text = RangeDes;
                    ExpButton.IsEnabled = IsEnableExp;
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        PlusOrMinus.IsEnabled = false;
                    }
                    RangeSpanBox.Visibility = Visibility.Visible;
                    break;
                case KeyboardPattern.SpaceAreaSize:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    SpaceAreaSize.Visibility = Visibility.Visible;
                    break;
            }

            // A string title is used as is; any other non-null title uses its ToString text, and a
            // null title throws at the ToString call.
            if (!object.Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock titleBlock = new TextBlock() { Text = KeyboardTitle.ToString() };
                Title = titleBlock.Text;
            }
            else
            {
                Title = KeyboardTitle.ToString();
            }
            // The error prompt defaults to the localized "PleaseEnterCorrecValue" entry unless a
            // hint text was given.
            var language = ZALVOTRA.Helper.LanguageHelper.LanguageResource;
            if (string.IsNullOrEmpty(HintInfo))
                txbErrorPrompt.Text = language["PleaseEnterCorrecValue"].ToString();
            else
                txbErrorPrompt.Text = HintInfo;

            // A transparent, borderless window lets the XAML content draw its own frame.
            Background = Brushes.Transparent;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
        }

        /// <summary>
        /// 格式化精确度
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="accuracy">精确度</param>
        /// <returns>格式化结果</returns>
        private string RoundCurrentValue(string value, int accuracy)
        {
            // An accuracy of -1 means no rounding; otherwise the value is rounded only when
            // DecimalDigitsRound.GetDataDigits reports more digits than allowed, and text that
            // does not parse becomes an empty string.
            if (accuracy != -1)
            {
                double tempValue;
                if (double.TryParse(value, out tempValue))
                {
                    int dataDigits = DecimalDigitsRound.GetDataDigits(tempValue);
                    if (dataDigits > accuracy)
                    {
                        value = DecimalDigitsRound.Round(tempValue, accuracy);
                    }
                }
                else
                {
                    value = string.Empty;
                }
            }
            return value;
        }

        /// <summary>
        /// Accuracy 0 only disables the dot key and leaves the value as is; any other value except
        /// -1 rounds CurrentValue.
        /// </summary>
        private void FormatCurrentValue()
        {
            switch (Accuracy)
            {
                case -1:
                    break;

                case 0:
                    Dot.IsEnabled = false;
                    break;

                default:
                    CurrentValue = RoundCurrentValue(CurrentValue, Accuracy);
                    break;
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="closeButtonType">关闭类别</param>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // Setting DialogResult requires the window to have been shown with ShowDialog; WPF
            // throws otherwise.
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    DialogResult = false;
                    Close();
                    break;

                case CloseButtonType.Confirm:
                    DialogResult = true;
                    Close();
                    break;
            }
        }

        #endregion Method

        /// <summary>
        /// Uses the same Accuracy switch as FormatCurrentValue; rounding goes through a string, and
        /// double.Parse throws if RoundCurrentValue returns an empty string.
        /// </summary>
        private KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {
            switch (Accuracy)
            {
                case -1:
                    break;

                case 0:
                    Dot.IsEnabled = false;
                    break;

                default:
                    keyboardValueRange.Lower = double.Parse(RoundCurrentValue(keyboardValueRange.Lower.ToString(), Accuracy));
                    keyboardValueRange.Upper = double.Parse(RoundCurrentValue(keyboardValueRange.Upper.ToString(), Accuracy));
                    break;
            }

            return keyboardValueRange;
        }

        /// <summary>
        /// Same rounding for the allowed limits as for a range value, so the bounds and KBRange
        /// text share the keypad's precision.
        /// </summary>
        private ValueRangeType FormatLimitValue(ValueRangeType keyboardValueRange)
        {
            switch (Accuracy)
            {
                case -1:
                    break;

                case 0:
                    Dot.IsEnabled = false;
                    break;

                default:
                    keyboardValueRange.LowerValue = double.Parse(RoundCurrentValue(keyboardValueRange.LowerValue.ToString(), Accuracy));
                    keyboardValueRange.UpperValue = double.Parse(RoundCurrentValue(keyboardValueRange.UpperValue.ToString(), Accuracy));
                    break;
            }

            return keyboardValueRange;
        }

    }
}
