/*
 * Shows a numeric keypad dialog for entering a gas density value, fed by on-screen buttons and the
 * physical keyboard alike. Key presses from both sources become a content object that
 * IdentifyKeyContent routes to small handlers, which edit InputBox at the caret. Holding Backspace
 * or an arrow button starts a background loop that repeats the action on the UI thread, with a
 * shrinking delay, until release. Confirm parses the text, checks it against KeyboardValueRange,
 * rounds it to Accuracy and closes with a true DialogResult, after which ReturnValue holds the
 * accepted text. The parameterless constructor is private, so callers must use the full one, which
 * sets the start value, range and preset densities before the window loads.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PrinoTo.Core;
using PrinoTo.Framework;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Util;
using Selbera.Log;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// GasDensityDigitalKeyboard.xaml 的交互逻辑  气体密度数字键盘
    /// </summary>
    public partial class GasDensityDigitalKeyboard : SettingWindow
    {
        /// <summary>
        /// Key texts compared by the handlers: "E+" and ".E+" are the fragments ExpHandler inserts,
        /// and "+/-" and "EXP" are the contents that select the sign and exponent handlers.
        /// </summary>
        private const string _zero = "0";
        private const string _minus = "-";
        private const string _plus = "+";
        private const string _dot = ".";
        private const string _ESymbol = "E";
        private const string _EPlus = "E+";
        private const string _dotEPlus = ".E+";
        private const string _plusSpritMinus = "+/-";
        private const string _expSymbol = "EXP";

        /// <summary>
        /// One token source per press-and-hold key (Backspace, left arrow, right arrow).
        /// LeftButtonDown creates a new one on each press, and it is cancelled on release or by the
        /// loop itself when it reaches the end of the text.
        /// </summary>
        private CancellationTokenSource removeKeyTokenSource;
        private CancellationTokenSource leftMoveCareIndexTokenSource;
        private CancellationTokenSource rightMoveCareIndexTokenSource;

        /// <summary>
        /// Preset densities shown on the Air and Nitrogen keys; the constructor overwrites the 0
        /// metadata default.
        /// </summary>
        public static readonly DependencyProperty AirValueProperty =
            DependencyProperty.Register("AirValue", typeof(double), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(0d));

        public static readonly DependencyProperty NitrogenValueProperty =
            DependencyProperty.Register("NitrogenValue", typeof(double), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(0d));

        /// <summary>
        /// 空气密度
        /// </summary>
        public double AirValue
        {
            get { return (double)GetValue(AirValueProperty); }
            set { SetValue(AirValueProperty, value); }
        }

        /// <summary>
        /// 氮气密度
        /// </summary>
        public double NitrogenValue
        {
            get { return (double)GetValue(NitrogenValueProperty); }
            set { SetValue(NitrogenValueProperty, value); }
        }

        /// <summary>
        /// Read by the caller after the dialog closes; only a successful CheckResult changes it, to
        /// the rounded input or to an empty string.
        /// </summary>
        public string ReturnValue
        {
            get { return CurrentValue; }
        }

        private string CurrentValue { get; set; }

        /// <summary>
        /// Supplies the accepted range: Contains decides validity, a LowerValue below zero enables
        /// the sign key, and ToString gives the range text shown on the keypad.
        /// </summary>
        public ValueRangeType KeyboardValueRange { get; set; }

        /// <summary>
        /// -1 means no rounding, 0 disables the decimal point, and any positive value is the number
        /// of decimals RoundCurrentValue keeps.
        /// </summary>
        private int Accuracy { get; set; }

        private bool IsEnableExp { get; set; }

        private bool IsEnableNegative { get; set; }

        private string RangeDes { get; set; }

        private object KeyboardTitle { get; set; }

        private bool IsCanEmpty { get; set; }

        /// <summary>
        /// Applied to InputBox when the window loads, and checked again in AddInputSingle before
        /// text is inserted from code.
        /// </summary>
        private int MaxLength { get; set; } = 16;

        /// <summary>
        /// Loads the XAML and leaves the input box and key setup to the Loaded event, so focusing
        /// and filling the controls happens once the window is loading.
        /// </summary>
        private GasDensityDigitalKeyboard()
        {
            InitializeComponent();
            this.Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// Runs this() first so the named controls exist before FormatCurrentValue touches Dot or
        /// rounds the start value; the range text is taken from keyboardValueRange once, here.
        /// </summary>
        public GasDensityDigitalKeyboard(object title, ValueRangeType keyboardValueRange, string currentValue = "", double airValue = 1.293, double nitrogenValue = 1.251, int accuracy = -1, bool isEnableExp = false, bool isCanEmpty = false) : this()
        {
            CurrentValue = currentValue;
            KeyboardValueRange = keyboardValueRange;
            RangeDes = keyboardValueRange.ToString();
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            IsCanEmpty = isCanEmpty;
            AirValue = airValue;
            NitrogenValue = nitrogenValue;
            FormatCurrentValue();
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            InputBoxInit();
            PatternLoad();
        }

        private void InputBoxInit()
        {
            InputBox.PreviewKeyDown += EIBPreviewKeyDown;
            // GotFocus is hooked before Focus() so the initial focus selects the whole start value
            // and the first key press replaces it.
            InputBox.GotFocus += EIBGotFocus;
            InputBox.Text = CurrentValue.ToString();
            InputBox.Focus();
            InputBox.MaxLength = MaxLength;
        }

        private void PatternLoad()
        {
            KBRange.Text = RangeDes;
            ExpButton.IsEnabled = IsEnableExp;
            // Negative entry is only offered when the range allows values below zero; a lower
            // bound of 0, for example, disables the +/- key, and PlusSpritMinusInstert checks that
            // state too.
            if (KeyboardValueRange.LowerValue >= 0d)
            {
                PlusOrMinus.IsEnabled = false;
            }
            // Both branches set Title from the title object's ToString; a null title leaves Title
            // null.
            if (KeyboardTitle is string)
            {
                Title = KeyboardTitle.ToString();
            }
            else
            {
                Title = KeyboardTitle?.ToString();
            }
        }

        /// <summary>
        /// Returns the text unchanged when accuracy is -1. Otherwise unparsable text becomes empty,
        /// and a parsed number is replaced by DecimalDigitsRound.Round only when GetDataDigits
        /// reports more digits than accuracy, so values already within the accuracy keep exactly
        /// the text typed.
        /// </summary>
        private string RoundCurrentValue(string value, int accuracy)
        {
            if (accuracy != -1)
            {
                double number;
                if (double.TryParse(value, out number))
                {
                    int digits = DecimalDigitsRound.GetDataDigits(number);
                    if (digits > accuracy)
                    {
                        value = DecimalDigitsRound.Round(number, accuracy);
                    }
                }
                else
                {
                    value = string.Empty;
                }
            }
            return value;
        }

        private void FormatCurrentValue()
        {
            // Called from the constructor. With accuracy 0 only the decimal point is disabled and
            // the start value is not rounded here; rounding to 0 decimals happens later, in
            // CheckResult.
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

        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // DialogResult tells the caller whether ReturnValue holds an accepted value, and
            // Confirm is the only path to the true result.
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
        /// Handles only the first focus after loading: it selects all so typing replaces the start
        /// value, then detaches itself so later focus changes keep the caret, and clears any error
        /// prompt.
        /// </summary>
        private void EIBGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.SelectAll();
            textBox.GotFocus -= EIBGotFocus;
            ErrorPromptText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Maps physical keys onto the same contents the on-screen buttons carry, so both share
        /// IdentifyKeyContent. Main-row and numpad digits are treated alike, and the + and - keys
        /// both toggle the sign rather than inserting a character.
        /// </summary>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            object keyContent = null;
            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    keyContent = "0";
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
                // Backspace deletes once per key event directly instead of going through
                // IdentifyKeyContent; holding the key relies on the system's key auto-repeat.
                case Key.Back:
                    SubtractInputStr(InputBox);
                    break;
                // A temporary Image tagged "Enter" reuses the path the on-screen Enter button
                // takes.
                case Key.Return:
                    keyContent = new Image { Tag = "Enter" };
                    break;
                // The arrow keys move the caret here, kept within the text bounds, because the
                // event is marked handled below and the TextBox's own key handling does not run.
                case Key.Left:
                    if (InputBox.CaretIndex > 0)
                    {
                        InputBox.CaretIndex--;
                    }
                    break;
                case Key.Right:
                    if (InputBox.CaretIndex < InputBox.Text.Length)
                    {
                        InputBox.CaretIndex++;
                    }
                    break;
                case Key.E:
                    keyContent = _expSymbol;
                    break;
                case Key.C:
                    keyContent = "C";
                    break;
            }
            if (keyContent != null)
            {
                IdentifyKeyContent(keyContent);
            }
            // Always handled, so the TextBox's own key handling never runs for any key and every
            // edit goes through the handlers above.
            e.Handled = true;
        }

        /// <summary>
        /// Dispatches on the exact runtime type of the content. A string is an edit key, an Image
        /// acts only with the "Enter" tag, and a StackPanel selects the Air or Nitrogen preset; any
        /// other type or tag is ignored.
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
                    // Plain digits fall through to insertion at the caret.
                    default:
                        AddInputStr(keyContent.ToString());
                        break;
                }
                ErrorPromptText.Visibility = Visibility.Collapsed;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                Image image = keyContent as Image;
                switch (image.Tag as string)
                {
                    case "Enter":
                        Confirm();
                        break;
                }
            }
            else if (keyContent.GetType() == typeof(StackPanel))
            {
                StackPanel panel = keyContent as StackPanel;
                switch (panel.Tag as string)
                {
                    // A preset replaces the whole entry: the box is cleared first, then the
                    // density is inserted as text formatted with the current culture.
                    case "Air":
                        RemoveAllHandler();
                        AddInputStr(AirValue.ToString());
                        break;
                    case "Nitrogen":
                        RemoveAllHandler();
                        AddInputStr(NitrogenValue.ToString());
                        break;
                }
            }
        }

        private void AddInputStr(string addStr)
        {
            AddInputSingle(addStr, InputBox);
        }

        /// <summary>
        /// Inserts addStr at the caret, replacing any selection, and leaves the caret after the
        /// inserted text.
        /// </summary>
        private void AddInputSingle(string addStr, TextBox textBox)
        {
            int caretIndex = textBox.CaretIndex;
            // Undoes the red colour Confirm sets. The PrinoToTitleColor resource must exist in the
            // application resources.
            textBox.Foreground = (Brush)Application.Current.Resources["PrinoToTitleColor"];
            // Removes SelectedText.Length characters, counted from CaretIndex.
            if (!textBox.SelectedText.Equals(string.Empty))
            {
                int selectedLength = textBox.SelectedText.Length;
                textBox.Text = textBox.Text.Remove(caretIndex, selectedLength);
            }
            // Truncates addStr to the room left under MaxLength, with one extra character allowed
            // once the text has a dot. Example: MaxLength 16 and text "1.23" give 16 - 4 + 1 = 13,
            // so a 20-character preset is cut to 13. A box already at MaxLength rejects the
            // insert.
            if (textBox.MaxLength != 0)
            {
                if (textBox.Text.Length < textBox.MaxLength)
                {
                    int remainLength = textBox.MaxLength - textBox.Text.Length;
                    if (textBox.Text.Contains(_dot))
                    {
                        remainLength++;
                    }
                    if (addStr.Length > remainLength)
                    {
                        addStr = addStr.Remove(remainLength);
                    }
                }
                else
                {
                    return;
                }
            }
            // A lone "0" is replaced rather than extended, so "0" then "7" gives "7"; a dot or an
            // exponent fragment is inserted instead, so "0" then "." gives "0.".
            if (textBox.Text == _zero && !addStr.Contains(_ESymbol) && addStr != _dot)
            {
                textBox.Text = addStr;
            }
            else
            {
                textBox.Text = textBox.Text.Insert(caretIndex, addStr);
            }
            textBox.CaretIndex = caretIndex + addStr.Length;
        }

        /// <summary>
        /// Deletes the character before the caret, or the selection counted from the caret if there
        /// is one; at caret 0 with nothing selected it does nothing.
        /// </summary>
        private void SubtractInputStr(TextBox textBox)
        {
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
                int selectedLength = textBox.SelectedText.Length;
                textBox.Text = textBox.Text.Remove(caretIndex, selectedLength);
                textBox.CaretIndex = caretIndex;
            }
        }

        /// <summary>
        /// 长按删除键时连续删除，间隔逐渐缩短
        /// </summary>
        private void SubtractInputStrInMainThread(CancellationToken token)
        {
            // Runs on a thread-pool task, and each deletion is sent to the UI thread through the
            // synchronous Dispatcher.Invoke. The first deletion happens at once, then the waits
            // are 200, 150, 100 and 50 ms, staying at 50 ms until release cancels the token or the
            // box empties and the loop cancels its own source.
            int step = 50;
            int interval = 200;
            string inputStr = string.Empty;
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    // Checked inside the UI call too, so a release between two iterations prevents
                    // one more deletion.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    SubtractInputStr(textBox);
                    inputStr = textBox.Text;
                    if (inputStr.Equals(string.Empty))
                    {
                        removeKeyTokenSource.Cancel();
                    }
                }));
                // Checked again before sleeping, so the loop ends right after the deletion that
                // emptied the box.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                Thread.Sleep(interval);
                if (interval > 50)
                {
                    interval -= step;
                }
            }
        }

        /// <summary>
        /// Same repeat pattern as the Backspace loop, for moving the caret left: one step at once,
        /// then after 200, 150, 100 and 50 ms, ending on release or when the caret reaches index 0.
        /// </summary>
        private void LeftMoveCareIndexThread(CancellationToken token)
        {
            int step = 50;
            int interval = 200;
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (textBox.CaretIndex > 0)
                    {
                        textBox.CaretIndex--;
                    }
                    if (textBox.CaretIndex == 0)
                    {
                        leftMoveCareIndexTokenSource.Cancel();
                    }
                }));
                if (token.IsCancellationRequested)
                {
                    return;
                }
                Thread.Sleep(interval);
                if (interval > 50)
                {
                    interval -= step;
                }
            }
        }

        /// <summary>
        /// Right-hand counterpart: moves the caret one place per iteration with the same shrinking
        /// delay, and cancels its own source once the caret reaches the end of the text.
        /// </summary>
        private void RightMoveCareIndexThread(CancellationToken token)
        {
            int step = 50;
            int interval = 200;
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    textBox.CaretIndex++;
                    if (textBox.CaretIndex == textBox.Text.Length)
                    {
                        rightMoveCareIndexTokenSource.Cancel();
                    }
                }));
                if (token.IsCancellationRequested)
                {
                    return;
                }
                Thread.Sleep(interval);
                if (interval > 50)
                {
                    interval -= step;
                }
            }
        }

        /// <summary>
        /// Allows a single decimal point, and none while Accuracy 0 has disabled the Dot key.
        /// </summary>
        private void DotHandler()
        {
            if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
            {
                AddInputStr(_dot);
            }
        }

        /// <summary>
        /// Allows one exponent. With no dot yet it inserts ".E+" so the mantissa also gets its
        /// point, e.g. "12" becomes "12.E+", while "1.5" becomes "1.5E+". It needs ExpButton, which
        /// PatternLoad enables only when isEnableExp was passed.
        /// </summary>
        private void ExpHandler()
        {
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
        /// Removes any selection, then toggles a sign. If an E lies before the caret the exponent
        /// sign flips; otherwise a leading minus on the whole number is added or removed. The caret
        /// shifts so it stays on the same character when a sign is inserted or removed.
        /// </summary>
        private void PlusSpritMinusInstert(TextBox orderTextBox)
        {
            if (PlusOrMinus.IsEnabled)
            {
                int caretIndex = orderTextBox.CaretIndex;
                if (!orderTextBox.SelectedText.Equals(string.Empty))
                {
                    int selectedLength = orderTextBox.SelectedText.Length;
                    orderTextBox.Text = orderTextBox.Text.Remove(caretIndex, selectedLength);
                }
                string beforeCaret = orderTextBox.Text.Substring(0, caretIndex);
                if (beforeCaret.Contains(_ESymbol))
                {
                    // 光标位于指数部分，切换指数的正负号
                    int expIndex = orderTextBox.Text.IndexOf(_ESymbol);
                    // The mantissa keeps the E, so rejoining turns "1.5E+3" into "1.5E" + "-3".
                    string exponent = orderTextBox.Text.Substring(expIndex + 1);
                    string mantissa = orderTextBox.Text.Substring(0, expIndex + 1);
                    if (exponent.StartsWith(_plus))
                    {
                        exponent = exponent.Replace(_plus, _minus);
                    }
                    else if (exponent.StartsWith(_minus))
                    {
                        exponent = exponent.Replace(_minus, _plus);
                    }
                    else
                    {
                        exponent = _minus + exponent;
                        caretIndex++;
                    }
                    orderTextBox.Text = mantissa + exponent;
                }
                else
                {
                    // Without an exponent before the caret only a leading minus is toggled, e.g.
                    // "12" becomes "-12" and back; a lone "0" becomes just "-", so the next digit
                    // follows the sign.
                    if (orderTextBox.Text.StartsWith(_minus))
                    {
                        orderTextBox.Text = orderTextBox.Text.Remove(0, 1);
                        if (caretIndex > 0)
                        {
                            caretIndex--;
                        }
                    }
                    else if (orderTextBox.Text == _zero)
                    {
                        orderTextBox.Text = _minus;
                    }
                    else
                    {
                        orderTextBox.Text = _minus + orderTextBox.Text;
                        caretIndex++;
                    }
                }
                orderTextBox.CaretIndex = caretIndex;
            }
        }

        private void PlusSpritMinusHandler()
        {
            PlusSpritMinusInstert(InputBox);
        }

        private void RemoveAllHandler()
        {
            InputBox.Text = string.Empty;
        }

        /// <summary>
        /// A failed check keeps the dialog open, shows the error prompt, turns the text red,
        /// selects it all so the next key replaces it, and plays the error sound.
        /// </summary>
        private void Confirm()
        {
            bool isValid = CheckResult();
            if (isValid)
            {
                CloseWindow(CloseButtonType.Confirm);
            }
            else
            {
                ErrorPromptText.Visibility = Visibility.Visible;
                InputBox.Foreground = Brushes.Red;
                InputBox.CaretIndex = InputBox.Text.Length;
                InputBox.SelectAll();
                SoundHelper.PlayErrorAudio();
            }
        }

        /// <summary>
        /// Valid when the text parses as a double in the current culture and lies inside
        /// KeyboardValueRange, or when it is empty and IsCanEmpty is set; only then is CurrentValue
        /// updated. The cast to decimal throws OverflowException for numbers beyond decimal's
        /// range, such as "1E+30"; the catch logs it and the input counts as invalid.
        /// </summary>
        private bool CheckResult()
        {
            bool isValid = false;
            try
            {
                string text = InputBox.Text;
                double number;
                if (double.TryParse(text, out number))
                {
                    if (KeyboardValueRange.Contains((decimal)number))
                    {
                        isValid = true;
                        // Stores the rounded form of the typed text, so the caller receives it at
                        // the configured accuracy.
                        CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                    }
                }
                else if (string.IsNullOrEmpty(text) && IsCanEmpty)
                {
                    isValid = true;
                    CurrentValue = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
            }
            return isValid;
        }

        /// <summary>
        /// On-screen keys pass their Content, so the XAML content type and text decide each key's
        /// action. Image keys other than Enter do nothing here, because Backspace and the arrows
        /// act through LeftButtonDown and LeftButtonUp.
        /// </summary>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            IdentifyKeyContent(button.Content);
        }

        /// <summary>
        /// Starts a hold. Each press gets a fresh token source whose token goes both to the loop
        /// and to Task.Run, so a source cancelled before the task starts keeps it from running.
        /// </summary>
        private void LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button button = sender as Button;
            if (button.Content.GetType() == typeof(Image))
            {
                switch ((button.Content as Image).Tag as string)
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
                ErrorPromptText.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Release cancels the matching loop; the null check covers a release with no earlier
        /// press.
        /// </summary>
        private void LeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Button button = sender as Button;
            if (button.Content.GetType() == typeof(Image))
            {
                switch ((button.Content as Image).Tag as string)
                {
                    case "Backspace":
                        removeKeyTokenSource?.Cancel();
                        break;
                    case "LeftMove":
                        leftMoveCareIndexTokenSource?.Cancel();
                        break;
                    case "RightMove":
                        rightMoveCareIndexTokenSource?.Cancel();
                        break;
                }
            }
        }

        /// <summary>
        /// Cancel closes with a false DialogResult and leaves CurrentValue as it was.
        /// </summary>
        private void CloseCancle(object sender, RoutedEventArgs e)
        {
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// The confirm button goes through validation, so an invalid value keeps the window open.
        /// </summary>
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        /// <summary>
        /// Selects the DialogResult that CloseWindow sets.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel = 0,
            Confirm = 1,
        }
    }
}
