/*
 * Runs a modal on-screen keyboard window that edits one text value, shows it in KeyBoardInput and
 * returns it through Result with DialogResult true when the user confirms. The keys are XAML
 * buttons whose content comes from per-layout row tables, and on-screen taps and physical
 * keystrokes all reach AddValueToKeyBoardInput, which replaces the selection, enforces the
 * character or UTF-8 byte limit and keeps a ● mask in step with the real password. In Chinese
 * mode, letters go to a native IME context through IMECore; the composition is mirrored into the
 * text box as selected text, and candidates are added to the list in batches on the dispatcher.
 * When handwriting is active, the handwriting control supplies the candidates instead. Tapping a
 * button takes focus from the text box, so the caret and selection are saved on LostFocus and
 * restored before each edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZALVOTRA.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using PrinoTo.Localization;
using PrinoTo.Utils;
using PrinoTo.Framework;
using PrinoTo.MaterialDesignThemesBase;
using System.Globalization;
using PrinoTo.Framework.MVVM;
using PrinoTo.Framework.AppServices.Common;
using PrinoTo.Configuration;
using System.IO.Ports;
using ZALVOTRA.Helper;
using PrinoTo.Models;
using ZALVOTRA.MasterStyle;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Core.Services;
using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.Views


{
    /// <summary>
    /// PrinoToKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class PrinoToKeyBoard : SettingWindow
    {
        /// <summary>
        /// Resolved once when the window is built; SelectHandLanguage uses it to show the
        /// handwriting language dialog.
        /// </summary>
        private IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();

        //Title    
        private WindowViewModelBase _viewModel;
        /// <summary>
        /// Kept until OnLoaded, which copies it to the window Title.
        /// </summary>
        private string _keyboardTitle;
        /// <summary>
        /// Caller's initial value; InitKeyBoardInput seeds both the visible text and Result from
        /// it.
        /// </summary>
        private string _currentValue;

        //验证

        private int _maxStringLength = 0;
        /// <summary>
        /// -1 means no byte limit. Only the constructor overload with isBytesLength true sets it,
        /// and that overload then leaves _maxStringLength at 0, so the two limits never apply
        /// together. It is compared with the UTF-8 size of the real text, for example "中a" counts
        /// as 3 + 1 = 4 bytes.
        /// </summary>
        private int _maxBytesLength = -1;
        /// <summary>
        /// Matches exactly one ASCII letter or an apostrophe, so a physical keystroke of that kind
        /// in Chinese mode is sent to the IME instead of straight into the text.
        /// </summary>
        private Regex _wordCheck = new Regex("^[A-Za-z']$");

        #region 键盘模式

        /// <summary>
        /// Chooses which row table LoadKeyBoardPattern shows and how CharacterKeyClick, space and
        /// backspace route a key.
        /// </summary>
        private enum KeyBoardPattern
        {
            Lower, Capital, Digital, DigitalChinese, Symbol, SymbolChinese, Chinese
        };
        /// <summary>
        /// Layout shown now; Chinese means letter keys feed the IME composition.
        /// </summary>
        private KeyBoardPattern _keyBoardPattern = KeyBoardPattern.Lower;
        /// <summary>
        /// Layout to return to after the "#12" digit page; while it is Chinese,
        /// RefreshCandidateList keeps reading the IME and letter or symbol keys commit the first
        /// candidate first.
        /// </summary>
        private KeyBoardPattern _keyBoardMainPattern = KeyBoardPattern.Lower;
        //键盘
        //数字，字母
        private bool _isOnlyEnglish;
        //密码
        private bool _isPassWord;

        //输入框状态
        private int _keyBoardCursorIndex;
        /// <summary>
        /// Selection start and length are saved next to the caret so that
        /// RecoverKeyBoardInputStatus can restore all three after a button tap.
        /// </summary>
        private int _keyBoardSelectionStart;
        private int _keyBoardSelectionLength;
        /// <summary>
        /// Set by a focus loss and cleared once the state is restored, so each loss is restored
        /// only one time.
        /// </summary>
        private bool _keyBoardIsLoseFocus;

        //手写
        private bool _keyBoardInHandWrite;
        /// <summary>
        /// Runs after the constructor has stored its arguments and after layout, so ActualWidth
        /// values can be read. The pattern is chosen before InitKeyBoardContent loads the layout,
        /// and the memory width is read before InitMemoryRecords sizes its items.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            //打开键盘时判断的输入法状态
            if (SystemStatusManager.Instance.IsChineseInputMethod && !_isOnlyEnglish && !_isPassWord)
            {
                // Starts in Chinese layout when the shared status says a Chinese input method was
                // last used, but never for English-only or password input.
                _keyBoardPattern = KeyBoardPattern.Chinese;
                // The IME context is created only once; here InitIME runs on the UI thread before
                // the window is first shown in use.
                if (_imeContent == IntPtr.Zero)
                {
                    InitIME();
                }
            }

            // 只有 一种情况    : 数字跟字母键盘和密码.
            if (_isOnlyEnglish)
            {
                // English-only input disables both the language and handwriting buttons, so the
                // Chinese and handwriting paths cannot be entered.
                ChineseInput.IsEnabled = false;
                HandWriteInput.IsEnabled = false;
            }

            // Captured here because InitMemoryRecordsOneLine sizes each item from this width.
            _memoryLineOneActualWidth = MemoryRecordListOneLine.ActualWidth;

            Title = _keyboardTitle;
            // _candidates is an ObservableCollection, so items added later by
            // RefreshStandardCandidateList appear without rebinding.
            CandidateList.ItemsSource = _candidates;

            // Order matters: the input box must be set up and focused before content and memory
            // are filled.
            InitKeyBoardInput();
            InitKeyBoardContent();
            InitHandWriteContent();
            InitMemoryRecords();
        }

        #endregion

        #region 键盘输入框

        //记忆
        private PrinoTo.MaterialDesignThemesBase.KeyboardMemoryType _memoryType;
        /// <summary>
        /// Stays null until InitMemoryRecords finds at least one entry; InitMemoryRecordsOneLine
        /// and InitMemoryRecordList enumerate it.
        /// </summary>
        private List<PrinoTo.Models.XKeyboardMemoryDataVM> _memoryRecordStrs = null;
        /// <summary>
        /// Items can be of any type; InitMemoryDataList turns each into text with ToString.
        /// </summary>
        private IEnumerable _recommendList = null;
        /// <summary>
        /// Width of the one-line memory strip, read in OnLoaded.
        /// </summary>
        private double _memoryLineOneActualWidth = 0;

        //密码
        public string Result { get; set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Shared setup chained by both public constructors. It builds the XAML, defers work to
        /// Loaded and gives the window a fresh WindowViewModelBase whose close request cancels the
        /// dialog.
        /// </summary>
        private PrinoToKeyBoard()
        {
            InitializeComponent();

            // Deferred to Loaded because controls have no measured size and the caller's arguments
            // are not yet stored when this constructor body runs.
            this.Loaded += OnLoaded;

            DataContext = new WindowViewModelBase();
            _viewModel = DataContext as WindowViewModelBase;
            _viewModel.CloseRequest += OnCloseRequest;
        }

        /// <summary>
        /// Any close request from the view model ends the dialog as cancelled, so a caller should
        /// ignore Result.
        /// </summary>
        private void OnCloseRequest(object sender, CloseRequestEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it.
            DialogResult = false;
        }

        /// <summary>
        /// With no length argument, _maxStringLength stays 0 and _maxBytesLength stays -1, so the
        /// value has no length limit.
        /// </summary>
        public PrinoToKeyBoard(string title, string currentValue, bool isPassWord = false,
            bool isOnlyEnglish = false, KeyboardMemoryType memoryType = KeyboardMemoryType.General, IEnumerable recommendList = null)
            : this()
        {
            _keyboardTitle = title;
            _currentValue = currentValue;
            _isPassWord = isPassWord;
            _isOnlyEnglish = isOnlyEnglish;
            _memoryType = memoryType;
            _recommendList = recommendList;
        }

        /// <summary>
        /// valueLength becomes either the TextBox character limit or a UTF-8 byte limit. For
        /// example, a value of 20 with isBytesLength true allows six three-byte CJK characters (18
        /// bytes) plus two ASCII letters.
        /// </summary>
        public PrinoToKeyBoard(string title, string currentValue, int valueLength, bool isPassWord = false,
            bool isOnlyEnglish = false, bool isBytesLength = false, KeyboardMemoryType memoryType = KeyboardMemoryType.General, IEnumerable recommendList = null)
            : this()
        {
            _keyboardTitle = title;
            _currentValue = currentValue;
            _isPassWord = isPassWord;
            _isOnlyEnglish = isOnlyEnglish;
            if (isBytesLength)
            {
                _maxBytesLength = valueLength;
            }
            else
            {
                _maxStringLength = valueLength;
            }
            _memoryType = memoryType;
            _recommendList = recommendList;
        }

        /// <summary>
        /// Builds the memory entries from the recommend list. Each one is inserted at index 0, so
        /// the final order is the reverse of enumeration: A, B, C comes out as C, B, A. A null
        /// recommend list gives an empty list, never null.
        /// </summary>
        private List<XKeyboardMemoryDataVM> InitMemoryDataList()
        {
            List<XKeyboardMemoryDataVM> memoryRecords = new List<XKeyboardMemoryDataVM>();

            memoryRecords = memoryRecords.OrderByDescending(p => p.CreateDate).ToList();

            if (_recommendList != null)
            {
                IEnumerator iEnumerator = _recommendList.GetEnumerator();
                while (iEnumerator.MoveNext())
                {
                    XKeyboardMemoryDataVM xKeyboardMemoryData = new XKeyboardMemoryDataVM()
                    {
                        MemoryValue = iEnumerator.Current.ToString()
                    };
                    // Inserting at the front is what reverses the order.
                    memoryRecords.Insert(0, xKeyboardMemoryData);
                }
            }
            return memoryRecords;
        }

        /// <summary>
        /// Shows the memory strip and its edit button only when there is at least one entry;
        /// otherwise they keep the visibility set in XAML and _memoryRecordStrs stays null.
        /// </summary>
        private void InitMemoryRecords()
        {
            List<XKeyboardMemoryDataVM> memoryRecords = InitMemoryDataList();
            if (memoryRecords != null)
            {
                if (memoryRecords.Count > 0)
                {
                    MemoryDownList.Visibility = Visibility.Visible;
                    MemoryOperation.Visibility = Visibility.Visible;
                    _memoryRecordStrs = memoryRecords;
                    InitMemoryRecordsOneLine();
                }
            }
        }

        private void InitMemoryRecordsOneLine()
        {
            // The strip shows the first six entries, each one sixth of the width left after a
            // 50-pixel margin; a 650-pixel strip gives (650 - 50) / 6 = 100 pixels per item.
            List<XKeyboardMemoryDataVM> xKeyboardMemories = _memoryRecordStrs.Take(6).ToList();
            List<CandidateItemInfo> memoryRecords = new List<CandidateItemInfo>();
            foreach (XKeyboardMemoryDataVM xm in xKeyboardMemories)
            {
                memoryRecords.Add(new CandidateItemInfo()
                {
                    Value = xm.MemoryValue,
                    ItemWidth = (_memoryLineOneActualWidth - 50) / 6
                });
            }
            MemoryRecordListOneLine.ItemsSource = memoryRecords;
        }

        /// <summary>
        /// Rebuilds the expanded list. The source is detached first because the same _memoryRecords
        /// instance is assigned again at the end, and clearing it in between makes the control take
        /// it up anew instead of seeing an unchanged value.
        /// </summary>
        private void InitMemoryRecordList()
        {
            MemoryRecordList.AllItemsSource = null;
            _memoryRecords.Clear();
            foreach (XKeyboardMemoryDataVM xKeyboardMemory in _memoryRecordStrs)
            {
                // Each item keeps the entry's ID, so a selected row can be traced back to its
                // memory record.
                _memoryRecords.Add(new CandidateItemInfo()
                {
                    Value = xKeyboardMemory.MemoryValue,
                    MemoryRecordID = xKeyboardMemory.ID
                });
            }
            MemoryRecordList.AllItemsSource = _memoryRecords;
        }

        /// <summary>
        /// In password mode the box shows one ● per real character ("abc" shows "●●●") and Result
        /// holds the real text. Result starts as the caller's value in every mode.
        /// </summary>
        private void InitKeyBoardInput()
        {
            //隐藏为●
            string inputText = string.Empty;
            if (_isPassWord && !string.IsNullOrEmpty(_currentValue))
            {
                for (int i = 0; i < _currentValue.Length; i++)
                {
                    inputText += _replaceStr;
                }
            }
            else
            {
                inputText = _currentValue;
            }

            Result = _currentValue;
            // Physical keyboard input is intercepted so it follows the same rules as on-screen
            // keys.
            KeyBoardInput.PreviewTextInput += InputPreviewTextInput;
            KeyBoardInput.PreviewKeyDown += InputPreviewKeyDown;
            // Saving on LostFocus lets each button handler put the caret back where it was.
            KeyBoardInput.LostFocus += RecordKeyBoardInputStatus;
            KeyBoardInput.Text = inputText;

            // A MaxLength of 0 means no character limit; only the length overload without byte
            // mode sets a nonzero value.
            KeyBoardInput.MaxLength = _maxStringLength;

            // Selecting everything makes the first input replace the whole initial value.
            KeyBoardInput.Focus();
            KeyBoardInput.SelectAll();
        }

        /// <summary>
        /// Backspace and Space are taken over by the on-screen handlers so that IME composition and
        /// the hidden password stay in step; other keys keep their normal TextBox behaviour.
        /// </summary>
        private void InputPreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool hanlderFlag = false;
            switch (e.Key)
            {
                case Key.Back:
                    SubtractInput(null, null);
                    hanlderFlag = true;
                    break;

                case Key.Space:
                    KeyBoardSpaceClick(null, null);
                    hanlderFlag = true;
                    break;
            }
            // Handled is set only for the two intercepted keys.
            e.Handled = hanlderFlag;
        }

        /// <summary>
        /// Every text input is marked handled, so the TextBox never inserts text by itself. "\r"
        /// confirms in any mode, a single letter or apostrophe in Chinese mode feeds the IME, and
        /// all other text is inserted directly.
        /// </summary>
        private void InputPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if ((_keyBoardPattern == KeyBoardPattern.Chinese && _wordCheck.IsMatch(e.Text))
                 || e.Text == _enterSymbol)
            {
                switch (e.Text)
                {
                    case _enterSymbol:
                        ConfirmButtonClick(null, null);
                        break;

                    default:
                        // The regex guarantees exactly one character here.
                        char preSymbol = e.Text.ToCharArray()[0];
                        IMEAddStringKey(preSymbol);
                        break;
                }
            }
            else
            {
                AddValueToKeyBoardInput(e.Text);
            }
            e.Handled = true;
        }

        #endregion

        #region 手写

        /// <summary>
        /// Uses the user's saved handwriting language, or else the first enabled culture from the
        /// system configuration. If there is none or switching fails, the handwriting button is
        /// disabled; on success the language button shows the first character of the culture name.
        /// </summary>
        private void InitHandWriteContent()
        {
            ExHandWriteCultureInfo handWriteLanguageSeletc = UserConfig.Instance.HandWriteLanguageSelect;
            if (handWriteLanguageSeletc == null)
            {
                handWriteLanguageSeletc = SystemConfig.Instance.HandWriteCultures.
                    FirstOrDefault(p => p.IsEnable);
            }
            //更新显示语言.
            bool successFlag = handWriteLanguageSeletc != null && SwitchLanguage(handWriteLanguageSeletc.CultureCode);
            if (successFlag)
            {
                // Needs a non-empty CultureName.
                HandLanguage.Content = handWriteLanguageSeletc.CultureName.Substring(0, 1);
            }
            else
            {
                HandWriteInput.IsEnabled = false;
            }
        }

        /// <summary>
        /// Called on LostFocus and directly after programmatic edits, so the stored caret matches
        /// the text the next restore will focus.
        /// </summary>
        private void RecordKeyBoardInputStatus(Object sender, RoutedEventArgs e)
        {
            _keyBoardIsLoseFocus = true;
            _keyBoardCursorIndex = KeyBoardInput.CaretIndex;
            _keyBoardSelectionStart = KeyBoardInput.SelectionStart;
            _keyBoardSelectionLength = KeyBoardInput.SelectionLength;
        }

        /// <summary>
        /// Does nothing unless a focus loss was recorded. The selection is applied after the caret,
        /// so the restored selection is what remains.
        /// </summary>
        private void RecoverKeyBoardInputStatus()
        {
            if (_keyBoardIsLoseFocus)
            {
                KeyBoardInput.Focus();
                KeyBoardInput.CaretIndex = _keyBoardCursorIndex;
                KeyBoardInput.SelectionStart = _keyBoardSelectionStart;
                KeyBoardInput.SelectionLength = _keyBoardSelectionLength;
                _keyBoardIsLoseFocus = false;
            }
        }

        /// <summary>
        /// Central insert path for keys, candidates and memory items. It restores focus, deletes
        /// any selection (also from Result for passwords), trims to the character limit, rejects
        /// the whole addition if the byte limit would be passed, then inserts plain or masked text
        /// and moves the caret after it.
        /// </summary>
        private void AddValueToKeyBoardInput(String addValue)
        {
            RecoverKeyBoardInputStatus();

            //删除选中的内容.
            int index = KeyBoardInput.CaretIndex;
            if (!KeyBoardInput.SelectedText.Equals(string.Empty))
            {
                //删除选中的内容.
                int preLength = KeyBoardInput.SelectedText.Length;
                KeyBoardInput.Text = KeyBoardInput.Text.Remove(index, preLength);
                // The mask holds one ● per real character, so the same index and length are valid
                // in Result.
                if (_isPassWord) Result = Result.Remove(index, preLength);
            }

            //判断输入长度限制
            if (!object.Equals(KeyBoardInput.MaxLength, 0))
            {
                //当前超出限制不执行.
                if (KeyBoardInput.Text.Length < KeyBoardInput.MaxLength)
                {
                    // Example: MaxLength 5 with "abc" in the box leaves room for 2, so adding
                    // "defg" inserts only "de". When the box is already full, the method returns
                    // without inserting.
                    int maxCount = KeyBoardInput.MaxLength - KeyBoardInput.Text.Length;
                    //如果 + 大于限制. 缩减添加的数量值.
                    if (addValue.Length > maxCount)
                    {
                        addValue = addValue.Remove(maxCount);
                    }
                }
                else
                {
                    return;
                }
            }

            // Measures the real text, because each ● would count 3 bytes. Example: with a limit of
            // 10 and "abcdefgh" (8 bytes), adding "中" (3 bytes) gives 11, so nothing is inserted
            // and the caret goes back to where it was.
            if (_maxBytesLength != -1 && UTF8Encoding.UTF8.GetBytes((_isPassWord ? Result : KeyBoardInput.Text) + addValue).Length > _maxBytesLength) {
                KeyBoardInput.CaretIndex = index;
            } else if (_isPassWord)
            {
                string strAsterisk = string.Empty;
                for (int i = 0; i < addValue.Length; i++)
                {
                    strAsterisk += _replaceStr;
                }

                KeyBoardInput.Text = KeyBoardInput.Text.Insert(index, strAsterisk);
                // Result may be null when the caller passed null, so it is coalesced before the
                // insert.
                Result = (Result ?? string.Empty).Insert(index, addValue);
                KeyBoardInput.CaretIndex = index + strAsterisk.Length;
            }
            else {
                KeyBoardInput.Text = KeyBoardInput.Text.Insert(index, addValue);
                KeyBoardInput.CaretIndex = index + addValue.Length;
            }
        }

        /// <summary>
        /// Inserts the IME composition and leaves it selected, with no limit checks. The next
        /// composition update, or a committed candidate through AddValueToKeyBoardInput, deletes
        /// that selection first. So typing n then i shows "n" selected, which is then replaced by
        /// "ni".
        /// </summary>
        private void IMEAddValueToKeyBoardInput(String addValue)
        {
            RecoverKeyBoardInputStatus();

            //删除选中的内容.
            int index = KeyBoardInput.CaretIndex;
            if (!KeyBoardInput.SelectedText.Equals(string.Empty))
            {
                //删除选中的内容.
                int preLength = KeyBoardInput.SelectedText.Length;
                KeyBoardInput.Text = KeyBoardInput.Text.Remove(index, preLength);
                if (_isPassWord) Result = Result.Remove(index, preLength);
            }

            KeyBoardInput.Text = KeyBoardInput.Text.Insert(index, addValue);
            // Selecting the composition marks it as pending text that the next update will
            // replace.
            KeyBoardInput.Select(index, addValue.Length);
        }

        #endregion

        #region 键盘内容

        /// <summary>
        /// Password mode disables IME and handwriting, hides Clear and shows the reveal toggle
        /// before the layout is loaded.
        /// </summary>
        private void InitKeyBoardContent()
        {
            //密码.
            if (_isPassWord)
            {
                ChineseInput.IsEnabled = false;
                HandWriteInput.IsEnabled = false;
                ClearButton.Visibility = System.Windows.Visibility.Hidden;
                CheckPassWord.Visibility = System.Windows.Visibility.Visible;
            }

            LoadKeyBoardPattern();
        }

        /// <summary>
        /// Maps the current pattern to its row table, starting from the lowercase table, then fills
        /// all four button rows from it.
        /// </summary>
        private void LoadKeyBoardPattern()
        {
            Dictionary<RowType, List<object>> contentValues = _lowerWord;
            switch (_keyBoardPattern)
            {
                case KeyBoardPattern.Lower:
                    contentValues = _lowerWord;
                    break;

                case KeyBoardPattern.Capital:
                    contentValues = _capitalWord;
                    break;

                case KeyBoardPattern.Digital:
                    contentValues = _digitalWord;
                    break;

                case KeyBoardPattern.DigitalChinese:
                    break;

                case KeyBoardPattern.Symbol:
                    contentValues = _symbolWord;
                    break;

                case KeyBoardPattern.SymbolChinese:
                    break;

                case KeyBoardPattern.Chinese:
                    contentValues = _chineseWord;
                    break;
            }
            LoadLineContent(contentValues, RowType.RowOne);
            LoadLineContent(contentValues, RowType.RowTwo);
            LoadLineContent(contentValues, RowType.RowThree);
            LoadLineContent(contentValues, RowType.RowFour);
        }

        /// <summary>
        /// Assigns entry i of the row's table to button i of the matching XAML panel. Every panel
        /// child must be a Button, and the table row needs at least as many entries as the panel
        /// has children.
        /// </summary>
        private void LoadLineContent(Dictionary<RowType, List<object>> contentValues, RowType lineNumber)
        {
            List<object> contents;
            contentValues.TryGetValue(lineNumber, out contents);
            // LineOne is the default, which covers RowOne.
            UIElementCollection lineElements = LineOne.Children;
            switch (lineNumber)
            {
                case RowType.RowTwo:
                    lineElements = LineTwo.Children;
                    break;

                case RowType.RowThree:
                    lineElements = LineThree.Children;
                    break;

                case RowType.RowFour:
                    lineElements = LineFour.Children;
                    break;
            }

            // Strings become typed keys; Image entries give icon-only keys that CharacterKeyClick
            // ignores.
            for (int i = 0; i < lineElements.Count; i++)
            {
                (lineElements[i] as Button).Content = contents[i];
            }
        }

        /// <summary>
        /// Also writes the shared Chinese-input status, which OnLoaded reads, so the next keyboard
        /// opened starts in the same mode.
        /// </summary>
        private void ChangePattern(KeyBoardPattern orderPattern)
        {
            if (orderPattern == KeyBoardPattern.Chinese)
            {
                SystemStatusManager.Instance.IsChineseInputMethod = true;
            }
            else
            {
                SystemStatusManager.Instance.IsChineseInputMethod = false;
            }

            _keyBoardPattern = orderPattern;
            LoadKeyBoardPattern();
        }

        //重置手写
        private void HandWriteReset()
        {
            // Clears strokes and candidates; RefreshCandidateList then hides the candidate toggle
            // because the list is empty.
            HandWrite.Strokes.Clear();
            _candidateStrs.Clear();
            RefreshCandidateList();
        }

        #endregion

        #region 候选框

        //回调候选框
        private void HandWriteCandidateCreated(Object sender,List<string> e)
        {
            // Callback from the handwriting control that replaces the candidate strings wholesale
            // with the recognizer's new results.
            _candidateStrs.Clear();
            _candidateStrs.AddRange(e);
            RefreshCandidateList();
        }

        /// <summary>
        /// 获取系统安装的输入法
        /// </summary>
        /// <param name="cultureCode"></param>
        /// <returns></returns>
        private CultureInfo GetInstallCultureCode(string cultureCode)
        {
            // Scans the installed input languages and matches on the parent culture's IETF tag; an
            // installed en-US matches "en" because its parent culture is en. When several match,
            // the last one wins; with no match it returns null.
            CultureInfo cultureInfo = null;
            System.Windows.Forms.InputLanguageCollection inputLanguageCollection = System.Windows.Forms.InputLanguage.InstalledInputLanguages;
            for (int i = 0; i < inputLanguageCollection.Count; i++)
            {
                if (inputLanguageCollection[i].Culture.Parent.IetfLanguageTag == cultureCode)
                {
                    cultureInfo = inputLanguageCollection[i].Culture;
                }
            }
            return cultureInfo;
        }

        /// <summary>
        /// Returns false when no installed input language matches or when the handwriting control
        /// throws while switching.
        /// </summary>
        private bool SwitchLanguage(string cultureCode)
        {
            //英文繁体等属于手写扩展类语言.它的cultureCode为zh-CN.与中文简体相同。
            bool flag = false;
            var cultureInfo = GetInstallCultureCode(cultureCode);
            if (cultureInfo != null)
            {
                try
                {
                    HandWrite.SwitchLanguage(cultureInfo);
                    flag = true;
                }
                catch (Exception)
                {
                    flag = false;
                }
            }
            return flag;
        }

        #endregion

        #region 记忆

        //使用向下箭头布局.
        private void MemoryExpand(object sender, RoutedEventArgs e)
        {
            // Toggles between the full-height list and the 80-pixel strip by comparing ToolBlock's
            // height with BigBox's. Expanding rebuilds the full list from _memoryRecordStrs.
            if (ToolBlock.Height != BigBox.ActualHeight)
            {
                ToolBlock.Height = BigBox.ActualHeight;
                MemoryRecordListOneLine.Visibility = Visibility.Hidden;
                MemoryRecordScroll.Visibility = Visibility.Visible;
                InitMemoryRecordList();
            }
            else
            {
                ToolBlock.Height = 80;
                MemoryRecordListOneLine.Visibility = Visibility.Visible;
                MemoryRecordScroll.Visibility = Visibility.Hidden;
            }
        }

        //进入编辑记忆的状态.
        private void MemoryGoOperation(object sender, RoutedEventArgs e)
        {
            // Enters edit mode by swapping the buttons and setting IsOperation on every record so
            // the item template can react.
            MemoryDownList.Visibility = Visibility.Hidden;
            MemoryOperation.Visibility = Visibility.Hidden;
            MemoryOperationClose.Visibility = Visibility.Visible;
            MemoryOperationDelete.Visibility = Visibility.Visible;

            // All is used only to visit each item; the lambda always returns true, so it never
            // stops early.
            _memoryRecords.All(p => { p.IsOperation = true; return true; });
        }

        //离开编辑记忆的状态.
        private void MemoryOutOperation(object sender, RoutedEventArgs e)
        {
            // Leaving edit mode with no records left calls MemoryExpand to toggle the layout and
            // hides the memory buttons; otherwise the normal buttons come back.
            if (_memoryRecords.Count == 0)
            {
                //单行.
                MemoryExpand(null, null);

                MemoryDownList.Visibility = Visibility.Collapsed;
                MemoryOperation.Visibility = Visibility.Collapsed;
            }
            else
            {
                MemoryDownList.Visibility = Visibility.Visible;
                MemoryOperation.Visibility = Visibility.Visible;
            }

            MemoryOperationClose.Visibility = Visibility.Collapsed;
            MemoryOperationDelete.Visibility = Visibility.Collapsed;

            _memoryRecords.All(p => { p.IsOperation = false; return true; });
        }

        private async void MemoryDeleteAll(object sender, RoutedEventArgs e)
        {
            // Deletion works on the records marked by SelectMemoryRecord. With none marked, it
            // shows a warning instead; async void is needed for that awaited dialog.
            ZALVOTRA.Helper.LanguageResource languageResource = LanguageHelper.LanguageResource;
            List<CandidateItemInfo> selectedInfos = _memoryRecords.Where(p => p.IsSelected).ToList();
            if (selectedInfos != null && selectedInfos.Count > 0)
            {
                QuestionDialog questionDialog = new QuestionDialog(languageResource["Tip"].ToString()
                , languageResource["DeletePrompt"].ToString());

                // Blocks until the question dialog closes; after that, edit mode ends and both the
                // strip and the full list are rebuilt from InitMemoryDataList.
                questionDialog.ShowDialog();

                List<XKeyboardMemoryDataVM> xKeyboardMemories = InitMemoryDataList();
                if (xKeyboardMemories != null)
                {
                    MemoryOutOperation(null, null);
                    _memoryRecordStrs = xKeyboardMemories;
                    InitMemoryRecordsOneLine();
                    InitMemoryRecordList();
                }
            }
            else
            {
                await PrinoToMessageDialog.ShowDialogWarning(_viewModel, languageResource["SelectedItemIsEmpty"].ToString());
            }
        }

        private void MemoryAdd(string result)
        {
        }

        //选择记忆的某条记录
        private void SelectMemoryRecord(object sender, MouseButtonEventArgs e)
        {
            // Toggles the mark on the record bound to the clicked Grid; MemoryDeleteAll collects
            // the marked records.
            CandidateItemInfo info = (sender as Grid).DataContext as CandidateItemInfo;
            info.IsSelected = !info.IsSelected;
        }

        #endregion

        #region 键盘动作

        //空格 数字 字母键
        private void KeyBoardSpaceClick(object sender, RoutedEventArgs e)
        {
            // In Chinese mode without handwriting, Space commits the first candidate, or a space
            // when there is none, and resets the IME. For example, a pending "ni" with first
            // candidate "你" becomes "你", because the insert first deletes the selected
            // composition.
            if (_keyBoardPattern == KeyBoardPattern.Chinese && !_keyBoardInHandWrite)
            {
                string addValue = string.Empty;
                if (_candidates.Count > 0)
                {
                    addValue = _candidates[0].Value;
                }
                else { addValue = _spaceStr; }
                AddValueToKeyBoardInput(addValue);
                IMEReset();
            }
            else
            {
                AddValueToKeyBoardInput(_spaceStr);
            }
            // Restores focus and caret after the tap.
            RecoverKeyBoardInputStatus();
        }


        //大小写切换
        private void ToggleCase(object sender, RoutedEventArgs e)
        {
            // The shift key carries an Image and switches only between Lower and Capital; in other
            // layouts it does nothing. The same handler serves the "#+=" and "123" keys, which
            // move between the symbol and digit pages.
            object buttonContext = (sender as Button).Content;
            if (buttonContext.GetType() == typeof(Image))
            {
                if (_keyBoardPattern == KeyBoardPattern.Capital)
                {
                    ChangePattern(KeyBoardPattern.Lower);
                }
                else if (_keyBoardPattern == KeyBoardPattern.Lower)
                {
                    ChangePattern(KeyBoardPattern.Capital);
                }
            }
            else if (buttonContext.GetType() == typeof(String))
            {
                // The button captions must equal these constants exactly, or the switch matches
                // nothing.
                switch (buttonContext.ToString())
                {
                    case _symbolKeyboard:
                        ChangePattern(KeyBoardPattern.Symbol);
                        break;

                    case _digitalKeyboard:
                        ChangePattern(KeyBoardPattern.Digital);
                        break;
                }
            }

            RecoverKeyBoardInputStatus();
        }

        //字母键盘事件.
        private void CharacterKeyClick(object sender, RoutedEventArgs e)
        {
            // Only keys with string content type text; icon keys fall through. In Chinese layout
            // the letter feeds the IME. On a digit or symbol page opened from Chinese, any pending
            // first candidate is committed together with the key, so "你" plus "," inserts "你,".
            Button currentButton = (sender as Button);
            object addValue = currentButton.Content;
            if (addValue.GetType() == typeof(String))
            {
                if (_keyBoardPattern == KeyBoardPattern.Chinese)
                {
                    IMEAddStringKey(addValue.ToString().ToCharArray()[0]);
                }
                else if (_keyBoardMainPattern == KeyBoardPattern.Chinese)
                {
                    string str = string.Empty;
                    if (_candidates.Count > 0)
                    {
                        str = _candidates[0].Value;
                    }
                    str += addValue.ToString();
                    AddValueToKeyBoardInput(str);
                    IMEReset();
                }
                else
                {
                    AddValueToKeyBoardInput(addValue.ToString());
                }
            }
        }

        //中文键盘
        private async void ChangeChinesePatternStatus(object sender, RoutedEventArgs e)
        {
            // Shows a spinning ProgressBar on the language button while InitIME runs on a worker
            // thread, then switches to Chinese on the UI thread once the await resumes.
            if (_keyBoardPattern != KeyBoardPattern.Chinese)
            {
                ChineseInput.Content = new ProgressBar()
                {
                    Style = FindResource("MaterialDesignCircularProgressBar") as Style,
                    Value = 0,
                    IsIndeterminate = true,
                    Width = 60,
                    Height = 60
                };
                await Task.Run(() => { InitIME(); });
                ChangePattern(KeyBoardPattern.Chinese);
            }
            else
            {
                // Leaving Chinese resets the composition first, so no pending IME text is left
                // selected in the box.
                IMEReset();
                ChangePattern(KeyBoardPattern.Lower);
            }
            RecoverKeyBoardInputStatus();
        }

        /// <summary>
        /// Swaps the keys, or the handwriting pad when handwriting is active, for the candidate
        /// list; the list scrolls only while the keys are hidden.
        /// </summary>
        private void CandidateShowManager(object sender, RoutedEventArgs e)
        {
            if (_keyBoardInHandWrite)
            {
                if (HandWriteArea.Visibility == System.Windows.Visibility.Collapsed)
                {
                    HandWriteArea.Visibility = System.Windows.Visibility.Visible;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                }
                else
                {
                    HandWriteArea.Visibility = System.Windows.Visibility.Collapsed;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                }
            }
            else
            {
                if (KeyArea.Visibility == System.Windows.Visibility.Collapsed)
                {
                    KeyArea.Visibility = System.Windows.Visibility.Visible;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                }
                else
                {
                    KeyArea.Visibility = System.Windows.Visibility.Collapsed;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                }
            }
            RecoverKeyBoardInputStatus();
        }

        //回退
        private void SubtractInput(object sender, RoutedEventArgs e)
        {
            // In Chinese mode with a pending composition, backspace goes to the IME. Otherwise it
            // deletes the character before the caret or the selection, and mirrors the deletion in
            // Result for passwords.
            if (_keyBoardPattern == KeyBoardPattern.Chinese && PrinoTo.Localization.IMECore.ImeGetInputStringLength(_imeContent) != 0)
            {
                // '\b' is the backspace character the IME receives.
                IMEAddStringKey('\b');
            }
            else
            {
                int index = KeyBoardInput.CaretIndex;
                if (KeyBoardInput.SelectedText.Equals(string.Empty) && !KeyBoardInput.Text.Equals(string.Empty))
                {
                    if (index > 0)
                    {
                        // Example: "abc" with the caret at 2 becomes "ac" with the caret at 1.
                        KeyBoardInput.Text = KeyBoardInput.Text.Remove(index - 1, 1);
                        if (_isPassWord) Result = Result.Remove(index - 1, 1);
                        KeyBoardInput.CaretIndex = index - 1;
                    }
                }
                else if (!KeyBoardInput.SelectedText.Equals(string.Empty))
                {
                    int length = KeyBoardInput.SelectedText.Length;
                    KeyBoardInput.Text = KeyBoardInput.Text.Remove(index, length);
                    if (_isPassWord) Result = Result.Remove(index, length);
                    KeyBoardInput.CaretIndex = index;
                }
            }
            RecoverKeyBoardInputStatus();
        }

        //候选按钮事件.
        private void CandidateButtonClick(object sender, RoutedEventArgs e)
        {
            // IME candidates are chosen in the native context by ValueIndex and the committed
            // result string is inserted. Handwriting candidates are inserted as shown. The &&
            // order makes sure ImeSelectCandidate is never called while handwriting.
            CandidateItemInfo itemData = (sender as Button).DataContext as CandidateItemInfo;
            _candidateStrs.Clear();

            //IME 输入法候选项操作.
            if (!_keyBoardInHandWrite && PrinoTo.Localization.IMECore.ImeSelectCandidate(_imeContent, itemData.ValueIndex, _candidateCount))
            {
                IntPtr resultPtr = PrinoTo.Localization.IMECore.ImeGetResultString(_imeContent);
                string resultStr = Marshal.PtrToStringUni(resultPtr);
                AddValueToKeyBoardInput(resultStr);
                // Recording after the insert makes the final restore reapply the new caret, not
                // the one from before the insert.
                RecordKeyBoardInputStatus(null, null);
                IMEReset();
                //添加之后.切换到主界面.
                KeyArea.Visibility = System.Windows.Visibility.Visible;
                CandidateAreaScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
            }
            else if (_keyBoardInHandWrite)
            {
                //手写添加
                AddValueToKeyBoardInput(itemData.Value);
                if (HandWriteArea.Visibility == System.Windows.Visibility.Collapsed)
                {
                    HandWriteArea.Visibility = System.Windows.Visibility.Visible;
                }
                RecordKeyBoardInputStatus(null, null);
                HandWriteReset();
            }
            else
            {
                // When the IME does not accept the selection, the list is rebuilt from the IME's
                // current state.
                RefreshCandidateList();
            }
            RecoverKeyBoardInputStatus();
        }

        private void MemoryRecordButtonClick(object sender, RoutedEventArgs e)
        {
            // Inserts the memory value through the same limit and mask rules as typed text.
            CandidateItemInfo itemData = (sender as Button).DataContext as CandidateItemInfo;
            AddValueToKeyBoardInput(itemData.Value);
            RecoverKeyBoardInputStatus();
        }

        //进入其它的琐碎键盘界面
        private void GoSubKeyBoard(object sender, RoutedEventArgs e)
        {
            // "#12" stores the current main layout (lower, capital or Chinese) and shows digits.
            // "abc" returns to the stored layout and resets it to Lower. Example: Chinese, then
            // "#12", then "#+=", then "abc" ends in Chinese, because symbol switches keep the
            // stored value.
            string content = (sender as Button).Content.ToString();
            switch (content)
            {
                //数字除外.
                case _symbolDigitalKeyboard:
                    _keyBoardMainPattern = _keyBoardPattern;
                    ChangePattern(KeyBoardPattern.Digital);
                    break;

                case _wordKeyboard:
                    ChangePattern(_keyBoardMainPattern);
                    _keyBoardMainPattern = KeyBoardPattern.Lower;
                    break;
            }
            RecoverKeyBoardInputStatus();
        }

        //清空按钮
        private void EmptyKeyBoardInput(object sender, RoutedEventArgs e)
        {
            // Clears only the visible text; for non-password input, ConfirmButtonClick copies the
            // text into Result, and in password mode the Clear button is hidden.
            KeyBoardInput.Text = string.Empty;
            if (_keyBoardPattern == KeyBoardPattern.Chinese)
            {
                IMEReset();
            }
            RecoverKeyBoardInputStatus();
        }

        //确定按钮
        private void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            //此中文输入时.须将当前的输入字符串入框并IMEReset
            if (!_keyBoardInHandWrite && _keyBoardPattern == KeyBoardPattern.Chinese)
            {
                // With a pending composition, the first confirm commits it as typed: the
                // composition is already in the box, so moving the caret to the end removes its
                // selection and the IME is reset. It returns without closing, so a second press
                // closes. If the text is already over a limit, nothing happens.
                IntPtr composePtr = PrinoTo.Localization.IMECore.ImeGetComposeString(_imeContent);
                string composeStr = Marshal.PtrToStringUni(composePtr);
                if (!string.IsNullOrEmpty(composeStr))
                {
                    if (!object.Equals(KeyBoardInput.MaxLength, 0) && KeyBoardInput.Text.Length > KeyBoardInput.MaxLength)
                    {
                        return;
                    }
                    if (_maxBytesLength != -1 && UTF8Encoding.UTF8.GetBytes(KeyBoardInput.Text).Length > _maxBytesLength)
                    {
                        return;
                    }
                    // Collapsing the selection turns the selected composition into ordinary text.
                    KeyBoardInput.Select(KeyBoardInput.Text.Length, 0);   //光标定位在最后
                    KeyBoardInput.CaretIndex = KeyBoardInput.Text.Length;
                    RecordKeyBoardInputStatus(null, null);
                    IMEReset();
                    return;
                }
            }
            // For passwords Result already holds the real text; the box holds only the mask.
            if (!_isPassWord)
            {
                Result = KeyBoardInput.Text;
            }
            MemoryAdd(Result);
            // Closes the modal window with a positive result.
            DialogResult = true;
        }


        #endregion

        #region 键盘手写板动作

        //橡皮
        private void EraseTrackClick(object sender, RoutedEventArgs e)
        {
            // The eraser only clears strokes and candidates; the handwriting language is
            // unchanged.
            HandWriteReset();
        }

        //返回键盘
        private void GoMainInput(object sender, RoutedEventArgs e)
        {
            // Leaves handwriting mode, shows the keys and tool strip again and clears any pending
            // strokes and candidates.
            ToolBlock.Visibility = System.Windows.Visibility.Visible;
            HandWriteArea.Visibility = System.Windows.Visibility.Collapsed;
            KeyArea.Visibility = System.Windows.Visibility.Visible;
            EraseTrackClick(null, null);
            _keyBoardInHandWrite = false;
        }

        //进入手写板
        private void GoHandWriteInput(object sender, RoutedEventArgs e)
        {
            //切换到手写的时候.应该把当前的IME状态还原.
            if (_keyBoardPattern == KeyBoardPattern.Chinese)
            {
                // The reset must come before the flag is set, because RefreshCandidateList reads
                // the IME only outside handwriting. When the composition comes back empty, the
                // empty insert removes the selected composition text.
                RecordKeyBoardInputStatus(null, null);
                IMEReset();
            }
            _keyBoardInHandWrite = true;
            ToolBlock.Visibility = System.Windows.Visibility.Collapsed;
            KeyArea.Visibility = System.Windows.Visibility.Collapsed;
            HandWriteArea.Visibility = System.Windows.Visibility.Visible;
        }

        //手写语言选择
        private void SelectHandLanguage(object sender, RoutedEventArgs e)
        {
            // The modal dialog stores its choice in UserConfig, which is read after it closes. If
            // no choice is stored or switching fails, the button label is unchanged.
            _uiVisualizer.ShowDialog("HandWriteLanguageWindow", 
                new ZALVOTRA.ViewModels.HandWriteLanguageViewModel(), this);
            //语言选择返回的语言代码 

            ExHandWriteCultureInfo handWriteLanguageSeletc = UserConfig.Instance.HandWriteLanguageSelect;
            if (handWriteLanguageSeletc == null)
            {
                return;
            }
            bool flag = SwitchLanguage(handWriteLanguageSeletc.CultureCode);
            if (flag)
            {
                HandLanguage.Content = handWriteLanguageSeletc.CultureName.Substring(0, 1);
            }
        }

        #endregion

        #region 密码框

        /// <summary>
        /// Toggles masking. Revealing puts Result into the box; hiding takes the box text as Result
        /// and shows one ● per character. Flipping _isPassWord changes how every later edit treats
        /// Result, and the icon shows the new state.
        /// </summary>
        private void CheckPassWordClick(object sender, RoutedEventArgs e)
        {
            if (_isPassWord)
            {
                KeyBoardInput.Text = Result;
                KeyBoardInput.CaretIndex = KeyBoardInput.Text.Length;
                _isPassWord = false;
                (sender as Button).Content = new Image
                {
                    Width = 40,
                    Height = 40,
                    Source = App.Current.FindResource("password_display_iconDrawingImage") as DrawingImage,
                };
            }
            else
            {
                Result = KeyBoardInput.Text;
                string strAsterisk = string.Empty;
                for (int i = 0; i < Result.Length; i++)
                {
                    strAsterisk += _replaceStr;
                }
                KeyBoardInput.Text = strAsterisk;
                KeyBoardInput.CaretIndex = strAsterisk.Length;
                _isPassWord = true;
                (sender as Button).Content = new Image
                {
                    Width = 40,
                    Height = 40,
                    Source = App.Current.FindResource("password_hide_iconDrawingImage") as DrawingImage,
                };
            }
        }

        #endregion

        #region IME
        //初始化 IME
        private void InitIME()
        {
            // Order matters: the word library directory must be set before resources load, and the
            // context is created last. Callers check _imeContent against IntPtr.Zero to know
            // whether this has run.
            String path = GetIMEPath();
            // Decodes percent escapes, so "%20" becomes a space, before the path is passed on as a
            // character array.
            path = Uri.UnescapeDataString(path);
            PrinoTo.Localization.IMECore.ImeSetWordLibraryRootDirectory(path.ToCharArray());
            PrinoTo.Localization.IMECore.ImeLoadResources();
            _imeContent = PrinoTo.Localization.IMECore.ImeCreateContext();
        }

        private string GetIMEPath()
        {
            string imePath = string.Empty;
            // Uses the resources/ime folder three levels above the base directory if ImeCore.dll
            // is there; otherwise it falls back to the folder one level up without checking it.
            var IMECorePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../resources/ime", "ImeCore.dll");
            if (System.IO.File.Exists(IMECorePath))
            {
                imePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../resources/ime");
            }
            else
            {
                imePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../resources/ime");
            }
            return imePath;
        }

        /// <summary>
        /// 增加一个按键进行转换.
        /// </summary>
        /// <param name="key"></param>
        private async void IMEAddStringKey(char key)
        {
            // On first use, the context is created on a worker thread. Because this is async void,
            // the caller carries on, and the key is processed only when the await resumes on the
            // UI thread.
            if (_imeContent == IntPtr.Zero)
            {
                await Task.Run(() => { InitIME(); });
            }

            // Sends the key into the native composition; the refresh below then shows the new
            // composition and candidates.
            PrinoTo.Localization.IMECore.ImeProcessKeyEx(_imeContent, 0, 0, key);

            //更新候选项.
            RefreshCandidateList();
        }

        /// <summary>
        /// 重置转换内容
        /// </summary>
        private void IMEReset()
        {
            // Clears the native composition; the refresh then mirrors the now-empty state into the
            // box and the list.
            PrinoTo.Localization.IMECore.ImeResetContext(_imeContent);
            //更新候选项.
            RefreshCandidateList();
        }

        /// <summary>
        /// Reads at most the smaller of _candidateCount and the IME's candidate count, in order
        /// from index 0. That is why a CandidateItemInfo.ValueIndex equals the native candidate
        /// index.
        /// </summary>
        private void ImeCandidate()
        {
            _candidateStrs.Clear();
            // The buffer is one longer than the 32 passed to the call. Its last slot starts as
            // '\0' and is not offered to the call, so IndexOf('\0') finds an end as long as the
            // call writes within the 32 it is given.
            char[] candidate = new char[33];
            for (int i = 0, j = PrinoTo.Localization.IMECore.ImeGetCandidateCount(_imeContent); i < _candidateCount && i < j; i++)
            {
                PrinoTo.Localization.IMECore.ImeGetCandidateString(_imeContent, i, candidate, 32);
                String temp = new String(candidate);
                _candidateStrs.Add(temp.Substring(0, temp.IndexOf('\0')));
            }
        }

        /// <summary>
        /// In IME modes, mirrors the composition into the box as selected text and reloads the
        /// candidate strings. It then empties the visible list and schedules a batched fill; the
        /// candidate toggle button is shown only when there are candidates.
        /// </summary>
        private void RefreshCandidateList()
        {
            //IME ImeCandidate更新.
            if (!_keyBoardInHandWrite && (_keyBoardPattern == KeyBoardPattern.Chinese || _keyBoardMainPattern == KeyBoardPattern.Chinese))
            {
                IntPtr composePtr = PrinoTo.Localization.IMECore.ImeGetComposeString(_imeContent);
                string composeStr = Marshal.PtrToStringUni(composePtr);
                if (composeStr != null)
                {
                    IMEAddValueToKeyBoardInput(composeStr);
                }
                ImeCandidate();
            }
            _candidates.Clear();
            if (_candidateStrs.Count == 0)
            {
                CandidateShowManagerButton.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                CandidateShowManagerButton.Visibility = System.Windows.Visibility.Visible;

                // Runs at Background priority so the list has its ActualWidth after layout and the
                // UI stays responsive while many candidates load.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new RefreshStandardCandidateListDelegate(RefreshStandardCandidateList), _candidateStrs);
            }
        }


        /// <summary>
        /// Delegate for reposting RefreshStandardCandidateList through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void RefreshStandardCandidateListDelegate(List<string> candidateStrs);

        /// <summary>
        /// Adds up to _candidatePreviewLoad items per pass, starting at the current item count, and
        /// reposts itself while strings remain. CandidateList.Items.Count follows _candidates
        /// because the list is bound to it.
        /// </summary>
        private void RefreshStandardCandidateList(List<string> candidateStrs)
        {
            // One tenth of the list width after a 50-pixel margin; a 1050-pixel list gives 100.
            double unitWidth = (CandidateList.ActualWidth - 50) / 10;

            int itemCount = candidateStrs.Count;
            // Example: 25 strings and an empty list give passes that end at 10, 20 and then 25.
            if (candidateStrs.Count - CandidateList.Items.Count > _candidatePreviewLoad)
            {
                itemCount = _candidatePreviewLoad + CandidateList.Items.Count;
            }
            for (int i = CandidateList.Items.Count; i < itemCount; i++)
            {
                if (!candidateStrs[i].Equals(string.Empty))
                {
                    // Integer division happens before the conversion, so 1 to 3 characters take
                    // one unit and 4 to 7 take two: "中华人民" is 4 / 4 = 1, giving 2 × 100 = 200
                    // pixels.
                    double singleCount = candidateStrs[i].Length / 4;
                    double itemWidth = (int)(singleCount + 1) * unitWidth;
                    _candidates.Add(
                        new CandidateItemInfo()
                        {
                            Value = candidateStrs[i],
                            ValueIndex = i,
                            ItemWidth = itemWidth
                        });
                }
            }

            if (candidateStrs.Count > CandidateList.Items.Count)
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new RefreshStandardCandidateListDelegate(RefreshStandardCandidateList), _candidateStrs);
        }

        #endregion

        #region 成员对象

        #region 字段

        #region IME别的

        //IME Context 附加信息结构体
        IntPtr _imeContent = IntPtr.Zero;

        //键盘输入缓存变量.
        private List<string> _candidateStrs = new List<string>();

        //候选字符列表
        private ObservableCollection<CandidateItemInfo> _candidates = new ObservableCollection<CandidateItemInfo>();

        //记忆
        private ObservableCollection<CandidateItemInfo> _memoryRecords = new ObservableCollection<CandidateItemInfo>();

        #endregion

        /// <summary>
        /// Batch size for each dispatcher pass of RefreshStandardCandidateList.
        /// </summary>
        private int _candidatePreviewLoad = 10;

        //候选框数量.
        private int _candidateCount = 100;

        #endregion

        #endregion

        #region 类型

        /// <summary>
        /// Bindable item shared by the IME and handwriting candidate list and both memory lists;
        /// every setter goes through the base SetPropertyValue.
        /// </summary>
        public class CandidateItemInfo : SimpleViewModel
        {
            /// <summary>
            /// Set only for memory list items, from the record's ID.
            /// </summary>
            private string _MemoryRecordID;

            public string MemoryRecordID
            {
                get { return _MemoryRecordID; }
                set { SetPropertyValue<string>(ref _MemoryRecordID, value, () => MemoryRecordID); }
            }



            /// <summary>
            /// The text inserted when the item is clicked.
            /// </summary>
            private string _Value;

            public string Value
            {
                get { return _Value; }
                set { SetPropertyValue<string>(ref _Value, value, () => Value); }
            }

            /// <summary>
            /// Computed by the code that fills each list, either from the strip width or from
            /// candidate length.
            /// </summary>
            private double _ItemWidth;

            public double ItemWidth
            {
                get { return _ItemWidth; }
                set { SetPropertyValue<double>(ref _ItemWidth, value, () => ItemWidth); }
            }

            private int _ValueIndex;

            /// <summary>
            /// Position in _candidateStrs, which CandidateButtonClick passes to ImeSelectCandidate.
            /// </summary>
            public int ValueIndex
            {
                get { return _ValueIndex; }
                set { SetPropertyValue<int>(ref _ValueIndex, value, () => ValueIndex); }
            }

            private bool _IsSelected;

            /// <summary>
            /// Toggled by SelectMemoryRecord and read by MemoryDeleteAll.
            /// </summary>
            public bool IsSelected
            {
                get { return _IsSelected; }
                set { SetPropertyValue<bool>(ref _IsSelected, value, () => IsSelected); }
            }

            private bool _IsOperation;

            /// <summary>
            /// True while the memory list is in edit mode.
            /// </summary>
            public bool IsOperation
            {
                get { return _IsOperation; }
                set { SetPropertyValue<bool>(ref _IsOperation, value, () => IsOperation); }
            }
        }

        /// <summary>
        /// One key per row table, matching the panels LineOne to LineFour.
        /// </summary>
        private enum RowType
        {
            RowOne, RowTwo, RowThree, RowFour
        };
        #endregion

        #region 常量

        #region 字符.

        private const char _separator = ',';
        private const char _candidateRemoverSymbol = '\x00';
        private const String _spaceStr = " ";
        /// <summary>
        /// Enter arrives as this text in PreviewTextInput and confirms the dialog.
        /// </summary>
        private const String _enterSymbol = "\r";
        private const String _separatorWord = "分词";
        private const String _separatorSymbol = "'";
        /// <summary>
        /// Key captions compared with button content in GoSubKeyBoard and ToggleCase; the row
        /// tables use these same constants, so they always match.
        /// </summary>
        private const String _wordKeyboard = "abc";
        private const String _symbolDigitalKeyboard = "#12";
        private const String _digitalKeyboard = "123";
        private const String _symbolKeyboard = "#+=";

        private const String _handWriteLanguageDisplayName = "CultureName";

        /// <summary>
        /// One of these is shown for each real password character.
        /// </summary>
        private const string _replaceStr = "●";

        private const String _comma = ",";
        private const String _commaChinese = "，";
        private const String _period = ".";
        private const String _periodChinese = "。";
        private const String _exclamation = "!";
        private const String _exclamationChinese = "！";
        private const String _question = "?";
        private const String _questionChinese = "？";
        private const String _chineseSignal = "zh-";
        private const String _chineseShow = "中";

        #endregion

        #region 键盘内容

        /// <summary>
        /// Row contents for the lowercase layout. Strings are typed as they stand, and Image
        /// entries give the delete, handwriting, shift, language, voice and enter icons. Each row
        /// must cover every button in its panel.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _lowerWord = new Dictionary<RowType, List<Object>>()
        {
            {
                RowType.RowOne,new List<object>(){"q","w","e","r","t","y","u","i","o","p",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){ "a", "s", "d", "f", "g", "h", "j", "k", "l",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>(){
                    new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_upDrawingImage") as DrawingImage
                   },"z","x","c","v","b","n","m",",",".",
                new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_upDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowFour,new List<object>(){_symbolDigitalKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage
                   },
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_symbolDigitalKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }
            }
        };

        /// <summary>
        /// Same positions as the lowercase table, with capital letters.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _capitalWord = new Dictionary<RowType, List<object>>()
        {
            {
                RowType.RowOne,new List<object>(){"Q","W","E","R","T","Y","U","I","O","P",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){ "A", "S", "D", "F", "G", "H", "J", "K", "L",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>(){
                    new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_upDrawingImage") as DrawingImage
                   },"Z","X","C","V","B","N","M",",",".",
                new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_upDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowFour,new List<object>(){_symbolDigitalKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage
                   },
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_symbolDigitalKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }
            }
        };

        /// <summary>
        /// Same as lowercase except that row four shows "中" in place of the language icon, which
        /// marks Chinese mode on the keyboard.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _chineseWord = new Dictionary<RowType, List<Object>>()
        {
            {
                RowType.RowOne,new List<object>(){"q","w","e","r","t","y","u","i","o","p",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){ "a", "s", "d", "f", "g", "h", "j", "k", "l",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>(){
                    new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_upDrawingImage") as DrawingImage
                   },"z","x","c","v","b","n","m",",",".",
                new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_upDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowFour,new List<object>(){_symbolDigitalKeyboard,
                   _chineseShow,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_symbolDigitalKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }
            }
        };

        /// <summary>
        /// Digit page; row three is framed by "#+=" keys, which ToggleCase uses to move to symbols,
        /// and row four's "abc" keys return through GoSubKeyBoard.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _digitalWord = new Dictionary<RowType, List<object>>()
        {
            {
                RowType.RowOne,new List<object>(){"1","2","3","4","5","6","7","8","9","0",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){ "-", "+", "*", "/", "(", ")", "=", "\"", "'",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>() {  _symbolKeyboard, "°", ":",",", "?", "!",_period, "_","Ω","℃" ,_symbolKeyboard}

            },
            {
                RowType.RowFour,new List<object>(){_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage
                   },
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }
            }
        };

        /// <summary>
        /// Full-width punctuation version of the digit rows, with the same positions as
        /// _digitalWord.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _digitalWordChinese = new Dictionary<RowType, List<object>>()
        {
            {
                RowType.RowOne,new List<object>(){"1","2","3","4","5","6","7","8","9","0",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){ "-", "+", "*", "/", "（", "）", "=", "“”", "‘’",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>(){_symbolKeyboard,"°", "：",_commaChinese, "？","！",_periodChinese,"——","Ω","℃", _symbolKeyboard}
            },
            {
                RowType.RowFour,new List<object>(){_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage
                   },
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }

            }
        };

        /// <summary>
        /// Symbol page; row three's "123" keys lead back to digits through ToggleCase.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _symbolWord = new Dictionary<RowType, List<object>>()
        {
            {
                RowType.RowOne,new List<object>() {"[", "]", "{", "}", "#", "%", "^", "·", "…", "@",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){";", "\\", "|", "~", "<", ">", "$", "&", "`",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>(){ _digitalKeyboard, "°", ":",",", "?","!",_period, "_","Pa","KPa", _digitalKeyboard}
            },
            {
                RowType.RowFour,new List<object>(){_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage
                   },
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }
            }
        };

        /// <summary>
        /// Full-width punctuation version of the symbol rows, with the same positions as
        /// _symbolWord.
        /// </summary>
        readonly Dictionary<RowType, List<Object>> _symbolWordChinese = new Dictionary<RowType, List<object>>()
        {
            {
                RowType.RowOne,new List<object>() {"[", "]", "{", "}","#", "%", "^", "·", "……", "@",
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowTwo,new List<object>(){"；", "、","|", "~", "《", "》", "$", "&", "`",
                   new Image {
                     Width = 40,
                     Height = 40,
                     Source = App.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage
                   }}
            },
            {
                RowType.RowThree,new List<object>(){ _digitalKeyboard, "°", "：",_commaChinese, "？","！",_periodChinese, "——","Pa","KPa", _digitalKeyboard}
            },
            {
                RowType.RowFour,new List<object>(){_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage
                   },
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage
                   }," ",_wordKeyboard,
                   new Image {
                     Width = 60,
                     Height = 60,
                     Source = App.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage
                   },
                }
            }
        };
        #endregion

        #endregion


    }
}
