/*
 * Shows a modal numeric keypad window that edits one value in one of several modes picked by the
 * constructor: a plain number, a masked numeric password, a number checked against a range, a
 * four-part IPv4 address, or a lower/upper pair of bounds. Each constructor stores its inputs and
 * then assigns CurrentPattern, whose setter runs PatternLoad to show the right panels and enable
 * or disable keys; OnWindowLoaded then fills the boxes and hooks physical key handling. On-screen
 * buttons (KeyButtonClick) and physical keys (EIBPreviewKeyDown) both feed IdentifyKeyContent,
 * which sends each key to the per-mode insert, delete, sign, clear or confirm handler. A visible
 * "background" grid behind a box means its text is selected, so the next key replaces the whole
 * text instead of appending. Confirm checks the input for the current mode, writes CurrentValue or
 * RangeUnitKeyBoardReturnValue and closes with DialogResult true; a failed check shows the error
 * prompt and plays the error sound.
 */
using PrinoTo.Configuration;
using PrinoTo.Core;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selbera.Log;

namespace PrinoTo.Framework
{
    /// <summary>
    /// DigitalKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalKeyboard : SettingWindow
    {
        /// <summary>
        /// Passed to CloseWindow, which turns Cancel into DialogResult false and Confirm into
        /// DialogResult true.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel = 0,
            Confirm = 1
        }

        /// <summary>
        /// Chooses the layout in PatternLoad and the branch taken by every key and confirm handler
        /// below.
        /// </summary>
        private enum KeyboardPattern
        {
            OnlyDigital = 0,         //数字
            OnlyDigitalPassWord = 1, //数字密码
            Range = 2,               //范围值
            IPV4 = 3,                //IPV4
            UnitValue = 4,           //独立值
            UnitRange = 5,           //独立范围值
            Time = 6                 //时间
        }

        #region Field

        /// <summary>
        /// Compared with "AltitudeDiff" in ShowHint to decide which hint dialog to open.
        /// </summary>
        private string HintType { get; set; }

        /// <summary>
        /// When not empty, PatternLoad shows this in the error prompt instead of the range
        /// description.
        /// </summary>
        private string HintInfo { get; set; }

        /// <summary>
        /// Accepted password values; in password mode the entered digits, after optional SHA1
        /// hashing, must be found in this list.
        /// </summary>
        private List<string> CheckPasswords { get; set; }
        /// <summary>
        /// Backing field for CurrentPattern, so the value can be read without running PatternLoad
        /// again.
        /// </summary>
        private KeyboardPattern _currentPattern;

        #endregion

        #region Const

        //键盘符号
        private const string _zero = "0";//显示为0
        private const string _minus = "-";//显示为负号
        private const string _plus = "+";//显示为正号
        private const string _equal = "=";//显示为等号
        private const string _dot = ".";//显示为小数点
        private const string _enterSymbol = "\r";//回车符
        private const string _eSymbol = "e";//小写e，指数
        private const string _cSymbol = "c";//小写c
        private const string _ESymbol = "E";//大写E，指数
        private const string _EPlus = "E+";//正数指数
        private const string _dotEPlus = ".E+";//小数后正数指数
        private const string _plusSpritMinus = "+/-";//正负号
        private const string _expSymbol = "EXP";//指数
        private const string _replaceSymbol = "●";//密码

        //IPV4相关
        private const string _ipv4DefauleValue = "0.0.0.0";
        /// <summary>
        /// Names of the four octet boxes; AddInputIPV4 and RemoveInput find boxes by these names
        /// rather than by their order.
        /// </summary>
        private const string _ipv4NameOne = "IPV4Input1";
        private const string _ipv4NameTwo = "IPV4Input2";
        private const string _ipv4NameThree = "IPV4Input3";
        private const string _ipv4NameFour = "IPV4Input4";
        /// <summary>
        /// Prefix removed from a box name to get its index, e.g. "IPV4Input3" becomes 3; the index
        /// is then moved and added back to find the next box.
        /// </summary>
        private const string _ipv4NameBase = "IPV4Input";
        /// <summary>
        /// Checked on the IPv4 constructor's value: four groups of one to three digits; a value
        /// that fails it is replaced by the all-zero address.
        /// </summary>
        private const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";
        /// <summary>
        /// Key strings that move focus one octet to the left or right in AddInputIPV4, wrapping
        /// around at the ends.
        /// </summary>
        private const string _ipv4Left = "Left";
        private const string _ipv4Right = "Right";
        private const char _ipv4Separator = '.';
        /// <summary>
        /// Octet indexes run from 1 to 4, each octet holds at most three digits, and typed values
        /// are clamped to 255.
        /// </summary>
        private const int _ipv4InputNumberMax = 4;
        private const int _ipv4InputNumberMin = 1;
        private const int _ipv4ValueMaxLength = 3;
        private const int _ipv4ValueMax = 255;
        private const int _ipv4ValueMin = 0;

        #endregion

        #region Property

        /// <summary>
        /// Read by the caller after ShowDialog returns true; in password mode with encryption on it
        /// holds the SHA1 hash when the check passed.
        /// </summary>
        public string ReturnValue { get { return CurrentValue; } }//返回值

        /// <summary>
        /// Bounds for the range-pair mode, first filled from the constructor and overwritten by
        /// Confirm with the entered lower and upper values.
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }//范围值返回值

        /// <summary>
        /// Working value: in password mode it holds the real digits while the box only shows one
        /// mask character per digit.
        /// </summary>
        private string CurrentValue { get; set; }
        public PrinoTo.Core.ValueRangeType KeyboardValueRange { get; set; }

        private int Accuracy { get; set; }//精度类型，0表示整数，1，2...表示几位小数，-1表示不处理精度
        private bool IsEnableExp { get; set; }
        private bool IsEnableNegative { get; set; }
        private string RangeDes { get; set; }
        private object KeyboardTitle { get; set; }
        /// <summary>
        /// Setting this runs PatternLoad at once, so constructors must set every field PatternLoad
        /// reads (range, title, hint text, negative flag) before assigning it.
        /// </summary>
        private KeyboardPattern CurrentPattern
        {
            get => _currentPattern;
            set { _currentPattern = value; PatternLoad(); }
        }
        /// <summary>
        /// Cap on characters in a single-value box; 16 by default, lowered to 12 by the range-pair
        /// constructor after PatternLoad has run.
        /// </summary>
        public int MaxLength { get; set; } = 16;//允许输入的最大位数
        private bool IsPassWord { get; set; }
        private bool IsCanEmpty { get; set; }//是否可以为空
        /// <summary>
        /// When true the password is SHA1-hashed before it is looked up in CheckPasswords.
        /// </summary>
        private bool IsEncrypt = true;//是否需要加密

        /// <summary>
        /// Chooses which of the two range-pair boxes gets typed keys, sign changes, deletes and
        /// clears; true means the lower box.
        /// </summary>
        private bool IsInputMinValue { get; set; } = true;//输入下限是否成功
        #endregion

        #region Initialize

        /// <summary>
        /// All public constructors chain here, so named controls such as Dot and the range boxes
        /// exist before they touch them; the Loaded hook defers filling the boxes until the window
        /// is shown.
        /// </summary>
        private DigitalKeyboard()
        {
            InitializeComponent();
            Loaded += OnWindowLoaded;
        }


        /// <summary>
        /// Range mode: rounds the starting value to the accuracy before CurrentPattern is set, so
        /// the box shows the rounded text. A hint type turns on the hint button, whose command runs
        /// ShowHint.
        /// </summary>
        public DigitalKeyboard(object title, Core.ValueRangeType keyboardValueRange, string currentValue = "",
            int accuracy = -1, bool isEnableExp = false, bool isCanEmpty = false, string hintType = "")
            : this()
        {
            CurrentValue = currentValue;
            KeyboardValueRange = keyboardValueRange;
            RangeDes = keyboardValueRange.ToString();

            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            IsCanEmpty = isCanEmpty;
            FormatCurrentValue();
            CurrentPattern = KeyboardPattern.Range;
            if(!string.IsNullOrEmpty(hintType))
            {
                IsShowHint = true;
                HintType = hintType;
                ShowHintCommand = new DelegateCommand(ShowHint, false);
            }            
        }

        /// <summary>
        /// Only the "AltitudeDiff" hint type opens a dialog; any other hint type does nothing when
        /// the button is pressed.
        /// </summary>
        private void ShowHint()
        {
            if (HintType == "AltitudeDiff")
            {
                AltitudeDiffHint hint = new AltitudeDiffHint();
                hint.ShowDialog();
            }
        }

        /// <summary>
        /// Plain-number or password mode. HintInfo is set before CurrentPattern so PatternLoad can
        /// show it; the password list and encrypt flag are used only when confirming, so setting
        /// them afterwards is enough.
        /// </summary>
        public DigitalKeyboard(object title, string currentValue = "",
            int accuracy = -1, bool isEnableExp = false, bool isPassWord = false,
            bool isEnableNegative = true, bool isCanEmpty = false, List<string> checkPasswords = null, bool isEncrypt = true
            , string hintInfo = "")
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
            FormatCurrentValue();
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
        /// IPv4 mode: the value must not be null, since Regex.IsMatch throws on null; text that
        /// does not fit the four-group pattern falls back to the all-zero address so the later
        /// split always yields four parts.
        /// </summary>
        public DigitalKeyboard(object title, string value)
           : this()
        {
            KeyboardTitle = title;
            CurrentValue = value;
            Regex ipv4Regex = new Regex(_ipv4AddressCheck);
            if (!ipv4Regex.IsMatch(CurrentValue))
            {
                CurrentValue = _ipv4DefauleValue;
            }
            CurrentPattern = KeyboardPattern.IPV4;
        }

        /// <summary>
        /// Range-pair mode: both the allowed range and the starting pair are rounded to the
        /// accuracy, and the two boxes are filled here, before Loaded, so OnWindowLoaded can see
        /// that the lower box has text and select it.
        /// </summary>
        public DigitalKeyboard(object title, KeyboardUnitRange keyboardValue, Core.ValueRangeType keyboardValueRange,
            int accuracy = -1, bool isEnableExp = false)
            : this()
        {
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            KeyboardValueRange = FormatLimitValue(keyboardValueRange);
            RangeDes = keyboardValueRange.ToString();
            RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            RangeSpanMinInput.Text = RangeUnitKeyBoardReturnValue.Lower.ToString();
            RangeSpanMaxInput.Text = RangeUnitKeyBoardReturnValue.Upper.ToString();
            CurrentPattern = KeyboardPattern.UnitRange;
            MaxLength = 12;
        }

        #endregion

        #region UiEvent

        /// <summary>
        /// Runs once the window is shown. A box that starts with text gets its background shown, so
        /// the first key press replaces the old value instead of appending to it.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            #region inputInit

            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    InputBoxInit();
                    if ((InputBox != null) &&
                        (!string.IsNullOrEmpty(InputBox.Text)))
                    {
                        InputBackground.Visibility = Visibility.Visible;
                    }
                    break;
                case KeyboardPattern.IPV4:
                    IPV4InputInit();
                    break;
                case KeyboardPattern.UnitRange:
                    InputUnitRangeInit();
                    if ((RangeSpanMinInput != null) &&
                        (!string.IsNullOrEmpty(RangeSpanMinInput.Text)))
                    {
                        RangeSpanMinBackground.Visibility = Visibility.Visible;
                        IsInputMinValue = true;
                        // Starts with the lower box active: its label, border and text are
                        // highlighted and the upper text is drawn in the ordinary content color.
                        RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"]; ;
                        RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                        RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"]; ;
                        RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"]; ;
                    }
                    break;
            }

            #endregion

        }

        /// <summary>
        /// In password mode the box shows one mask character per digit of CurrentValue, e.g. "1234"
        /// shows four bullets, while the real digits stay in CurrentValue.
        /// </summary>
        private void InputBoxInit()
        {
            if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                string psw = string.Empty;
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    psw += _replaceSymbol;
                }
                InputBox.Text = psw;
            }
            else
            {
                InputBox.Text = CurrentValue.ToString();
            }

            // Physical keys are caught on the outer box, and EIBPreviewKeyDown marks them all
            // handled, so typing never reaches the control directly.
            NormalInputBox.PreviewKeyDown += EIBPreviewKeyDown;
        }

        /// <summary>
        /// Splits the checked value on '.' into the four octet boxes and focuses the first one,
        /// whose GotFocus handler selects its text so the first digit replaces it.
        /// </summary>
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

            string[] IPV4split = CurrentValue.Split(_ipv4Separator);
            IPV4Input1.Text = IPV4split[0];
            IPV4Input2.Text = IPV4split[1];
            IPV4Input3.Text = IPV4split[2];
            IPV4Input4.Text = IPV4split[3];

            IPV4Input1.GotFocus += IPV4InputGotFocus;
            IPV4Input2.GotFocus += IPV4InputGotFocus;
            IPV4Input3.GotFocus += IPV4InputGotFocus;
            IPV4Input4.GotFocus += IPV4InputGotFocus;
            IPV4Input1.Focus();
        }

        /// <summary>
        /// In range-pair mode physical keys are caught on the two borders around the boxes.
        /// </summary>
        private void InputUnitRangeInit()
        {
            RangeSpanMinBorder.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMaxBorder.PreviewKeyDown += EIBPreviewKeyDown;
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        private void PatternLoad()
        {
            // Sets which keys work in each mode: the password mode has no sign or dot, IPv4 uses
            // the dot to move to the next octet, and the range modes turn off the sign key when
            // the lower bound is at least 0 (e.g. 0 to 100).
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:

                    //正负显示
                    PlusOrMinus.IsEnabled = IsEnableNegative;
                    break;
                case KeyboardPattern.OnlyDigitalPassWord:

                    //正负显示
                    PlusOrMinus.IsEnabled = false;
                    Dot.IsEnabled = false;
                    break;
                case KeyboardPattern.Range:
                    KBRange.Text = RangeDes;

                    //正负显示
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        PlusOrMinus.IsEnabled = false;
                    }
                    break;
                case KeyboardPattern.IPV4:
                    {
                        PlusOrMinus.IsEnabled = false;
                        Dot.IsEnabled = true;
                        IPV4Box.Visibility = Visibility.Visible;
                    }
                    break;
                case KeyboardPattern.UnitRange:

                    NormalInputBox.Visibility = Visibility.Hidden;
                    KBRange.Text = RangeDes;
                    //正负显示
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        PlusOrMinus.IsEnabled = false;
                    }

                    RangeSpanBox.Visibility = Visibility.Visible;
                    break;

            }

            // A string title becomes the window title as is; any other title object uses its
            // ToString, and a null title leaves the title null.
            if (KeyboardTitle != null && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock tbTitle = new TextBlock { Text = KeyboardTitle.ToString() };
                Title = tbTitle.Text;

            }
            else
            {
                Title = KeyboardTitle?.ToString();
            }

            // The error prompt text is HintInfo when given, otherwise the range description in the
            // two range modes; it stays hidden until a failed confirm shows it.
            if (string.IsNullOrEmpty(HintInfo))
            {
                if((CurrentPattern == KeyboardPattern.Range || CurrentPattern == KeyboardPattern.UnitRange) && !string.IsNullOrEmpty(RangeDes))
                {
                    txbErrorPrompt.Text = RangeDes;
                }
            }
            else
            {
                txbErrorPrompt.Text = HintInfo;
            }

        }

        /// <summary>
        /// With accuracy -1 the text is returned as given. Otherwise non-numeric text, including
        /// empty text, becomes empty, and a number is rounded only when it has more decimal digits
        /// than allowed, e.g. with accuracy 2, a value that GetDataDigits reports as having 5
        /// digits goes through DecimalDigitsRound.Round, one with 1 is kept as typed.
        /// </summary>
        private string RoundCurrentValue(string value, int accuracy)
        {
            if (accuracy != -1)
            {
                if (double.TryParse(value, out double tempValue))
                {
                    int valueDigits = DecimalDigitsRound.GetDataDigits(tempValue);
                    if (valueDigits > accuracy)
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
        /// 根据精度类型，确实是否有小数点
        /// </summary>
        private void FormatCurrentValue()
        {
            // Accuracy 0 only disables the dot key and leaves the starting value as given; a
            // positive accuracy rounds it; -1 changes nothing.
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
        /// 关闭窗口
        /// </summary>
        /// <param name="closeButtonType">关闭类型</param>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // Callers read ReturnValue or RangeUnitKeyBoardReturnValue only when the dialog result
            // is true; cancel leaves them at whatever they last held.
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

        /// <summary>
        /// IPV4如果获取焦点，则把输入框内容全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPV4InputGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole octet lets AddInputIPV4 drop the selection so the next digit
            // replaces the octet.
            if (sender is TextBox textBox)
            {
                textBox.SelectAll();
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 输入框如果获取焦点，则把输入框内容全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBGotFocus(object sender, RoutedEventArgs e)
        {
            // Detaches itself after the first run, so only the first focus after it is attached
            // selects all the text.
            if (sender is TextBox textBox)
            {
                textBox.SelectAll();
                textBox.GotFocus -= EIBGotFocus;
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 输入框的按键识别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Maps physical keys onto the same key objects the on-screen buttons carry: digits as
            // strings, both plus and minus keys as the sign toggle, Backspace and Enter as Image
            // objects with the matching Tag, and C as clear-all.
            object keyContent = null;
            switch (e.Key)
            {
                //data
                case Key.D0:
                case Key.NumPad0:

                    keyContent = _zero;
                    break;
                case Key.D1:
                case Key.NumPad1:

                    keyContent = "1";
                    break;
                case Key.D2:
                case Key.NumPad2:

                    keyContent = "2";
                    break;
                case Key.D3:
                case Key.NumPad3:

                    keyContent = "3";
                    break;
                case Key.D4:
                case Key.NumPad4:

                    keyContent = "4";
                    break;
                case Key.D5:
                case Key.NumPad5:

                    keyContent = "5";
                    break;
                case Key.D6:
                case Key.NumPad6:

                    keyContent = "6";
                    break;
                case Key.D7:
                case Key.NumPad7:

                    keyContent = "7";
                    break;
                case Key.D8:
                case Key.NumPad8:

                    keyContent = "8";
                    break;
                case Key.D9:
                case Key.NumPad9:

                    keyContent = "9";
                    break;
                case Key.Decimal:
                case Key.OemPeriod:

                    keyContent = _dot;
                    break;
                case Key.Add:
                case Key.Subtract:
                case Key.OemPlus:
                case Key.OemMinus:

                    keyContent = _plusSpritMinus;
                    break;
                case Key.Back:
                    keyContent = new Image() { Tag = "Backspace" };
                    break;
                case Key.Return:
                    keyContent = new Image() { Tag = "Enter" };
                    break;
                case Key.C:

                    keyContent = "C";
                    break;
            }
            if(keyContent != null)
            {
                IdentifyKeyContent(keyContent);
            }
                
            // Every key is marked handled, mapped or not, so letters and other keys never reach
            // the input controls.
            e.Handled = true;
        }

        /// <summary>
        /// Dispatches by exact runtime type: string keys are characters or commands ("." for dot,
        /// "+/-" for sign, "C" for clear, anything else is added as text), Image keys are
        /// recognized by their Tag, and any other content is ignored.
        /// </summary>
        private void IdentifyKeyContent(object keyContent)
        {
            if (keyContent.GetType() == typeof(string))
            {
                switch (keyContent.ToString())
                {
                    case _dot:
                        DotHandler();
                        break;
                    case _plusSpritMinus:
                        PlusSpritMinusHandler();
                        break;
                    case "C":
                        RemoveAllHandler();
                        break;
                    default:
                        AddInputStr(keyContent.ToString());
                        break;
                }
                // Any character key hides the error prompt from a failed confirm.
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                Image img = keyContent as Image;
                switch (img.Tag)
                {
                    case "Backspace":
                        RemoveInput();
                        break;
                    case "Enter":
                        Confirm();
                        break;
                }
            }
        }

        /// <summary>
        /// 向输入框中添加值
        /// </summary>
        /// <param name="addStr"></param>
        private void AddInputStr(string addStr)
        {
            // IPv4 and range-pair modes have their own insert logic; the plain, password and range
            // modes all use the single InputBox.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                AddInputIPV4(addStr);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                AddInputUnitRangeInput(addStr);
            }
            else
            {
               AddInputSingle(addStr, InputBox, InputBackground);
            }
        }

        /// <summary>
        /// 向输入框中输入一个单一的单位
        /// </summary>
        /// <param name="addStr">插入的变量</param>
        /// <param name="textBlock">插入的输入框</param>
        /// <param name="textBackground">插入的输入框背景</param>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            // Returns without a change when the background is Collapsed and the text already has
            // MaxLength characters. A visible background means the text is selected, so the key
            // replaces it and the selection is cleared.
            if ((textBackground.Visibility == Visibility.Collapsed) && (textBlock.Text.Length >= this.MaxLength))
            {
                return;
            }

            // Resets the text color, which a failed confirm turns red.
            textBlock.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            switch (CurrentPattern)
            {
                case KeyboardPattern.Range:
                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        textBlock.Text = addStr;
                        textBackground.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        textBlock.Text += addStr;
                    }
                    break;
                // The box gets mask characters while CurrentValue gets the real digits, e.g.
                // CurrentValue "12" plus "3" gives "123" while the box shows three bullets.
                case KeyboardPattern.OnlyDigitalPassWord:
                    string psw = string.Empty;
                    for (int i = 0; i < addStr.Length; i++)
                    {
                        psw += _replaceSymbol;
                    }
                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        CurrentValue = addStr;
                        textBlock.Text = psw;
                        textBackground.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        CurrentValue += addStr;
                        textBlock.Text += psw;
                    }
                    break;
                default:

                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        textBlock.Text = addStr;
                        textBackground.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        textBlock.Text += addStr;
                    }
                    break;
            }

        }

        /// <summary>
        /// Sends the character to whichever bound box is active.
        /// </summary>
        private void AddInputUnitRangeInput(string addStr)
        {
            if (IsInputMinValue)
            {
                AddInputSingle(addStr, RangeSpanMinInput, RangeSpanMinBackground);
            }
            else
            {
                AddInputSingle(addStr, RangeSpanMaxInput, RangeSpanMaxBackground);
            }
        }

        /// <summary>
        /// 向IPV4的输入框中添加值
        /// </summary>
        /// <param name="addStr">需要添加的字符</param>
        private void AddInputIPV4(string addStr)
        {
            // Works on the focused octet box, or on the fourth when none has focus, and reads its
            // index from the box name.
            List<TextBox> textBoxes = GetIPV4InputBoxes();
            TextBox currentTextBox = textBoxes.FirstOrDefault(p => p.IsFocused);
            if(currentTextBox == null)
            {
                currentTextBox = textBoxes.FirstOrDefault(p => p.Name == _ipv4NameFour);
            }
            int currentIndex = Convert.ToInt32(currentTextBox.Name.Replace(_ipv4NameBase, string.Empty));
            // Only single digits are inserted; ".", "\r", "Left" and "Right" only move focus
            // below.
            var IPV4NumberRegex = new Regex(@"^(\d){1}$");
            if (IPV4NumberRegex.IsMatch(addStr))
            {
                int caretIndex = currentTextBox.CaretIndex;
                // A selected range is removed first so the digit replaces it, which is how
                // select-all on focus makes the first digit overwrite the octet.
                if (currentTextBox.SelectedText != string.Empty)
                {
                    int selectTextLength = currentTextBox.SelectedText.Length;
                    currentTextBox.Text = currentTextBox.Text.Remove(caretIndex, selectTextLength);
                }
                if (currentTextBox.Text.Length < _ipv4ValueMaxLength)
                {
                    // Inserts at the caret and converts to a number, which drops leading zeros and
                    // clamps to 255, e.g. "25" plus "9" gives 259 and becomes 255, and "0" plus
                    // "7" gives 7.
                    int addInt = Convert.ToInt32(currentTextBox.Text.Insert(caretIndex, addStr));
                    if (addInt > _ipv4ValueMax)
                    {
                        addInt = _ipv4ValueMax;
                    }
                    currentTextBox.Text = addInt.ToString();
                    currentTextBox.CaretIndex = caretIndex + addStr.Length;
                }

            }
            // Moves to the next octet on dot, Enter or Right, or when a digit filled the box to
            // three characters; after the fourth octet it wraps to the first.
            if ((addStr == _dot) || (IPV4NumberRegex.IsMatch(addStr) && (currentTextBox.Text.Length == _ipv4ValueMaxLength)) || (addStr == _enterSymbol) || addStr == _ipv4Right)
            {
                if (currentIndex < _ipv4InputNumberMax)
                {
                    currentIndex++;
                }
                else if (currentIndex == _ipv4InputNumberMax)
                {
                    currentIndex = _ipv4InputNumberMin;
                }
                textBoxes.FirstOrDefault(p => p.Name == (_ipv4NameBase + currentIndex.ToString())).Focus();
            }
            else if (addStr == _ipv4Left)
            {

                // Left moves to the previous octet and wraps from the first to the fourth.
                if (currentIndex > _ipv4InputNumberMin)
                {
                    currentIndex--;
                }
                else if (currentIndex == _ipv4InputNumberMin)
                {
                    currentIndex = _ipv4InputNumberMax;
                }
                textBoxes.FirstOrDefault(p => p.Name == (_ipv4NameBase + currentIndex.ToString())).Focus();
            }


        }

        /// <summary>
        /// 从输入框中移除值
        /// </summary>
        /// <param name="textBox">输入框</param>
        private void SubtractInputStr(TextBox textBox)
        {
            // With no selection it deletes the character before the caret (e.g. "192" with caret
            // at 3 becomes "19"); with a selection it deletes the selected text.
            int caretIndex = textBox.CaretIndex;
            if (textBox.SelectedText.Equals(string.Empty))
            {
                if (caretIndex > 0)
                {
                    textBox.Text = textBox.Text.Remove(caretIndex - 1, 1);
                    textBox.CaretIndex = caretIndex - 1;
                }
            }
            else
            {
                int selectTextLength = textBox.SelectedText.Length;
                textBox.Text = textBox.Text.Remove(caretIndex, selectTextLength);
                textBox.CaretIndex = caretIndex;
            }
            // An IPv4 octet is never left empty: once cleared it becomes "0" with the caret after
            // it.
            if (CurrentPattern == KeyboardPattern.IPV4 && textBox.Text == string.Empty)
            {
                textBox.Text = 0.ToString();
                textBox.CaretIndex = textBox.CaretIndex + 1;
            }
        }

        /// <summary>
        /// 声明删除字符
        /// </summary>
        private void RemoveInput()
        {
            // The single-value boxes are display text with no caret, so Backspace drops the last
            // character, or clears everything when the background shows the text as selected.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    if (string.IsNullOrEmpty(InputBox.Text))
                    {
                        return;
                    }
                    else
                    {
                        if (InputBackground.Visibility == Visibility.Visible)
                        {
                            InputBox.Text = string.Empty;
                        }
                        else
                        {
                            InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
                        }
                    }
                    break;
                // Keeps CurrentValue in step with the mask characters, removing one real digit for
                // each bullet removed.
                case KeyboardPattern.OnlyDigitalPassWord:

                    if (string.IsNullOrEmpty(InputBox.Text))
                    {
                        return;
                    }
                    else
                    {
                        if (InputBackground.Visibility == Visibility.Visible)
                        {
                            InputBox.Text = string.Empty;
                            CurrentValue = string.Empty;
                        }
                        else
                        {
                            InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
                            CurrentValue = CurrentValue.Remove(CurrentValue.Length - 1);
                        }
                    }
                    break;
                // IPv4 deletes at the caret in the focused octet, or in the fourth when none has
                // focus.
                case KeyboardPattern.IPV4:
                    List<TextBox> inputBoxes = GetIPV4InputBoxes();
                    TextBox currentTextBox = inputBoxes.FirstOrDefault(p => p.IsFocused) ?? inputBoxes.FirstOrDefault(p => p.Name == _ipv4NameFour);
                    SubtractInputStr(currentTextBox);
                    break;
                case KeyboardPattern.UnitRange:
                    if (IsInputMinValue)
                    {
                        if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                        {
                            return;
                        }
                        else
                        {
                            if (RangeSpanMinBackground.Visibility == Visibility.Visible)
                            {
                                RangeSpanMinInput.Text = string.Empty;
                            }
                            else
                            {
                                RangeSpanMinInput.Text = RangeSpanMinInput.Text.Remove(RangeSpanMinInput.Text.Length - 1);
                            }
                        }

                    }
                    else
                    {
                        if (string.IsNullOrEmpty(RangeSpanMaxInput.Text))
                        {
                            return;
                        }
                        else
                        {
                            if (RangeSpanMaxBackground.Visibility == Visibility.Visible)
                            {
                                RangeSpanMaxInput.Text = string.Empty;
                            }
                            else
                            {
                                RangeSpanMaxInput.Text = RangeSpanMaxInput.Text.Remove(RangeSpanMaxInput.Text.Length - 1);
                            }
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// 点击小数点后执行的操作
        /// </summary>
        private void DotHandler()
        {
            // Adds a dot only when the dot key is enabled and the box has no dot yet; in password
            // mode PatternLoad disabled it, so this does nothing there.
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
                case KeyboardPattern.UnitRange:
                    if (Dot.IsEnabled)
                    {
                        if (IsInputMinValue)
                        {
                            if (!RangeSpanMinInput.Text.Contains(_dot))
                            {
                                AddInputStr(_dot);
                            }
                        }
                        else
                        {
                            if (!RangeSpanMaxInput.Text.Contains(_dot))
                            {
                                AddInputStr(_dot);
                            }
                        }
                    }
                    break;
                // In IPv4 mode the dot never enters the text; it only moves focus to the next
                // octet.
                case KeyboardPattern.IPV4:
                    AddInputIPV4(_dot);
                    break;
            }
        }

        /// <summary>
        /// 正负表示转换处理
        /// </summary>
        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            // A negative value already at MaxLength can still lose its minus sign, but a positive
            // one at MaxLength cannot gain one. With the background visible the text is cleared
            // first, so pressing the sign on a selected value leaves just "-".
            if ((textBackground.Visibility == Visibility.Collapsed) && (textBlock.Text.Length == this.MaxLength) && (textBlock.Text.StartsWith(_minus)))
            {
                textBlock.Text = textBlock.Text.Remove(0, 1);
            }
            else
            {
                if ((textBackground.Visibility == Visibility.Collapsed) && (textBlock.Text.Length >= this.MaxLength))
                {
                    return;
                }
                else
                {
                    if (PlusOrMinus.IsEnabled)
                    {
                        if (textBackground.Visibility == Visibility.Visible)
                        {
                            textBlock.Text = string.Empty;
                            textBlock.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                            textBackground.Visibility = Visibility.Hidden;
                        }
                        // Toggles a leading minus: "12" becomes "-12" and back, and a lone "0"
                        // becomes "-" so the next digit makes, say, "-5".
                        if (textBlock.Text.StartsWith(_minus))
                        {
                            textBlock.Text = textBlock.Text.Remove(0, 1);
                        }
                        else if (textBlock.Text == _zero)
                        {
                            textBlock.Text = _minus;
                        }
                        else
                        {
                            textBlock.Text = _minus + textBlock.Text;
                        }
                    } 

                   
                }
            }
        }

        /// <summary>
        /// 正负表示转换
        /// </summary>
        private void PlusSpritMinusHandler()
        {

            // In range-pair mode the sign goes to the active bound box; every other mode uses
            // InputBox, which in IPv4 mode is stopped by the disabled sign key.
            if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                if (IsInputMinValue)
                {
                    PlusSpritMinusInstert(RangeSpanMinInput, RangeSpanMinBackground);
                }
                else
                {
                    PlusSpritMinusInstert(RangeSpanMaxInput, RangeSpanMaxBackground);
                }
            }
            else
            {
                PlusSpritMinusInstert(InputBox, InputBackground);
            }

        }

        /// <summary>
        /// 全删指令
        /// </summary>
        private void RemoveAllHandler()
        {
            // Clears the active box for the mode; the password mode also clears the real digits,
            // and an IPv4 octet is reset to "0" rather than left empty.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:

                    InputBox.Text = string.Empty;
                    break;
                case KeyboardPattern.OnlyDigitalPassWord:

                    InputBox.Text = string.Empty;
                    CurrentValue = string.Empty;
                    break;
                case KeyboardPattern.IPV4:

                    List<TextBox> inputBoxes = GetIPV4InputBoxes();
                    TextBox currentTextBox = inputBoxes.FirstOrDefault(p => p.IsFocused) ?? inputBoxes.FirstOrDefault(p => p.Name == _ipv4NameFour);
                    currentTextBox.Text = 0.ToString();
                    currentTextBox.CaretIndex = currentTextBox.CaretIndex + 1;
                    break;
                case KeyboardPattern.UnitRange:
                    if (IsInputMinValue)
                    {
                        RangeSpanMinInput.Text = string.Empty;
                    }
                    else
                    {
                        RangeSpanMaxInput.Text = string.Empty;
                    }
                    break;

            }
            // Runs in every mode after the switch.
            InputBox.Text = string.Empty;
        }

        /// <summary>
        /// 入口键命令
        /// </summary>
        private void Confirm()
        {
            // IPv4 joins the four octets with dots without further checks, since AddInputIPV4
            // already kept each octet between 0 and 255.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                CurrentValue = IPV4Input1.Text + _dot + IPV4Input2.Text + _dot + IPV4Input3.Text + _dot + IPV4Input4.Text;
                CloseWindow(CloseButtonType.Confirm);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                // A box whose text does not parse, such as a lone "-", gives 0 here, and because
                // it is not empty it passes the empty checks below as 0.
                double.TryParse(RangeSpanMinInput.Text, out double tempMinValue);
                double.TryParse(RangeSpanMaxInput.Text, out double tempMaxValue);
                // An empty lower bound is checked first: the lower box is made active and
                // highlighted, the error prompt shown and the error sound played, and the window
                // stays open.
                if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                {
                    RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"]; ;
                    RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();

                }
                else if (string.IsNullOrEmpty(RangeSpanMaxInput.Text))
                {
                    RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMinBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"]; ;
                    RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Hidden;
                    IsInputMinValue = false;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else if (tempMinValue > tempMaxValue)
                {
                    RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"]; ;
                    RangeSpanMinInput.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0000");
                    RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"]; ;
                    RangeSpanMinBackground.Visibility = Visibility.Visible;
                    RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else
                {
                    // Without a starting pair a new result object is made and the allowed range is
                    // not checked; otherwise each bound must lie inside KeyboardValueRange, e.g.
                    // with 0 to 100 allowed, 5 and 120 makes the upper box active and red.
                    if (RangeUnitKeyBoardReturnValue == null)
                    {
                        RangeUnitKeyBoardReturnValue = new KeyboardUnitRange();
                    }
                    else
                    {
                        if (tempMinValue < KeyboardValueRange.LowerValue)
                        {
                            RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                            RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"]; ;
                            RangeSpanMinInput.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0000");
                            RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"]; ;
                            RangeSpanMinBackground.Visibility = Visibility.Visible;
                            RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                            RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                            RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                            IsInputMinValue = true;
                            ErrorPromptText.Visibility = Visibility.Visible;
                            SoundHelper.PlayErrorAudio();
                            return;
                        }

                        if (tempMaxValue > KeyboardValueRange.UpperValue)
                        {
                            RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                            RangeSpanMinBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"]; ;
                            RangeSpanMaxInput.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0000");
                            RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"]; ;
                            RangeSpanMaxBackground.Visibility = Visibility.Visible;
                            RangeSpanMinBackground.Visibility = Visibility.Hidden;
                            RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                            RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                            IsInputMinValue = false;
                            ErrorPromptText.Visibility = Visibility.Visible;
                            SoundHelper.PlayErrorAudio();
                            return;
                        }
                    }
                    // The pair is written only after every check has passed, so a cancelled or
                    // failed confirm leaves the earlier values.
                    RangeUnitKeyBoardReturnValue.Lower = tempMinValue;
                    RangeUnitKeyBoardReturnValue.Upper = tempMaxValue;
                    CloseWindow(CloseButtonType.Confirm);
                }
            }
            else
            {
                bool isRight = CheckResult();
                if (isRight)
                {
                    CloseWindow(CloseButtonType.Confirm);
                }
                else
                {
                    // On failure the text turns red and its background is shown, so the next key
                    // replaces the bad value.
                    ErrorPromptText.Visibility = Visibility.Visible;
                    InputBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0000");
                    InputBackground.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
            }
        }

        /// <summary>
        /// 检查结果
        /// </summary>
        /// <returns>true：成功， false：失败</returns>
        private bool CheckResult()
        {
            // Any exception in the checks is logged as a warning and counts as failure, e.g. a
            // parsed double too large for decimal makes the cast in the range check throw.
            bool isRight = false;
            try
            {
                switch (CurrentPattern)
                {
                    case KeyboardPattern.OnlyDigital:
                        // A number is rounded to the accuracy and stored; empty text passes only
                        // when IsCanEmpty is set and is stored as empty; anything else fails and
                        // leaves CurrentValue as it was.
                        if (double.TryParse(InputBox.Text, out double tempResult1))
                        {
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            isRight = true;
                        }
                        else if (IsCanEmpty && string.IsNullOrEmpty(InputBox.Text))
                        {
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            isRight = true;
                        }
                        else
                        {
                            isRight = false;
                        }

                        break;
                    case KeyboardPattern.OnlyDigitalPassWord:

                        // An empty password always fails and clears the stored digits.
                        if (string.IsNullOrEmpty(InputBox.Text))
                        {
                            isRight = false;
                            CurrentValue = string.Empty;
                            return false;
                        }
                        string oldValue = string.IsNullOrEmpty(CurrentValue) ? string.Empty : CurrentValue;
                        if (IsEncrypt)
                        {
                            CurrentValue = EncryptHelper.SHA1Encrypt(oldValue);
                        }
                        else
                        {
                            CurrentValue = oldValue;
                        }

                        // The candidate, hashed when IsEncrypt is true, must be in CheckPasswords;
                        // on failure the plain digits are restored so further typing appends to
                        // them and not to the hash.
                        if (CheckPasswords != null && CheckPasswords.Contains(CurrentValue))
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = false;
                            CurrentValue = oldValue;
                        }
                        break;
                    case KeyboardPattern.Range:

                        string str1 = InputBox.Text;
                        if (double.TryParse(str1, out double tempResult2))
                        {
                            // The parsed value is checked with the range's Contains as a decimal,
                            // and only a value inside it is rounded and stored.
                            if (KeyboardValueRange.Contains((decimal)tempResult2))
                            {
                                isRight = true;
                                CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            }
                        }
                        else
                        {
                            if(string.IsNullOrEmpty(str1) && IsCanEmpty)
                            {
                                isRight = true;
                                CurrentValue = string.Empty;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);

            }

            return isRight;
        }

        /// <summary>
        /// 获取IPV4输入框
        /// </summary>
        /// <returns></returns>
        private List<TextBox> GetIPV4InputBoxes()
        {
            // Collects the children of the IPv4 panel whose exact type is TextBox, in panel order;
            // other children such as separators are skipped.
            var children = IPV4InputBox.Children;
            List<TextBox> ipv4TextBoxes = new List<TextBox>();
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].GetType() == typeof(TextBox))
                {
                    ipv4TextBoxes.Add((TextBox)children[i]);
                }
            }

            return ipv4TextBoxes;
        }

        /// <summary>
        /// 单个键盘的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // The button's Content object is the key itself: string content is a character or
            // command and Image content is recognized by its Tag.
            Button tempButton = sender as Button;
            IdentifyKeyContent(tempButton.Content);
        }

        #endregion

        #region Button

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // Closes with DialogResult false without checking or changing any value.
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// 完成按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            // Runs the same checks as the Enter key, so the window closes only when the input is
            // valid.
            Confirm();
        }

        #endregion

        /// <summary>
        /// 精度影响下限，上限值
        /// </summary>
        /// <param name="keyboardValueRange">原始范围值</param>
        /// <returns>精度处理后的范围值</returns>
        private Core.ValueRangeType FormatLimitValue(Core.ValueRangeType keyboardValueRange)
        {
            // Rounds both range bounds by turning them into strings, rounding and parsing them
            // back; accuracy 0 only disables the dot key and leaves the bounds as given.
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

        /// <summary>
        /// 精度影响下限，上限值
        /// </summary>
        /// <param name="keyboardValueRange">原始范围值</param>
        /// <returns>精度处理后的范围值</returns>
        private KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {
            // Same rounding as the range overload, applied to the starting lower and upper values
            // before they are shown in the two boxes.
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
        /// Clicking the box toggles its background, i.e. whether the next key replaces the whole
        /// text or appends to it; it also hides the error prompt.
        /// </summary>
        private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            if (InputBackground.Visibility == Visibility.Visible)
            {
                InputBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                InputBackground.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Makes the lower box active and highlighted, then toggles its selection; when selecting
        /// it also clears the upper box's selection so only one is selected at a time.
        /// </summary>
        private void RangeSpanMinBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            IsInputMinValue = true;
            RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];

            RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"]; ;
            if (RangeSpanMinBackground.Visibility == Visibility.Visible)
            {
                RangeSpanMinBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                RangeSpanMinBackground.Visibility = Visibility.Visible;
                RangeSpanMaxBackground.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Makes the upper box active and highlighted, then toggles its selection; when selecting
        /// it also clears the lower box's selection.
        /// </summary>
        private void RangeSpanMaxBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            IsInputMinValue = false;
            RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];

            RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMinBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"];
            if (RangeSpanMaxBackground.Visibility == Visibility.Visible)
            {
                RangeSpanMaxBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                RangeSpanMaxBackground.Visibility = Visibility.Visible;
                RangeSpanMinBackground.Visibility = Visibility.Hidden;
            }
        }
    }
}
