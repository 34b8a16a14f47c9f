/*
 * Builds a preview serial number from a prefix part, a zero-padded counter and a suffix part. Each
 * part can carry fixed text, a date stamp formatted from the current time and a separator, and an
 * %EmployeeID% placeholder is replaced while the string is built. The Current* properties wrap ID
 * fields of the base SerialNumber, resolve them to objects through SerialNumberHelper, and raise
 * change notifications for the properties that depend on them, above all
 * CurrentSerialNumberString. Several getters have side effects: the enable flags clear values the
 * chosen mode cannot use, the string getter can reset the counter on a date rollover, and the
 * previous/next getters step the counter.
 */
namespace PrinoTo.Models
{
    using System;
    using System.Linq;
    using System.Text;
    using PrinoTo.Core;
    using PrinoTo.Core.Extensions;
    using PrinoTo.Util;

    /// <summary>
    /// SerialNumberVM 的摘要说明
    /// </summary>
    public class SerialNumberVM : SerialNumber
    {
        /// <summary>
        /// Text substituted for every %EmployeeID% placeholder in the prefix, suffix and separators
        /// when the preview is built; it starts empty, so an unset employee removes the placeholder
        /// instead of leaving it visible.
        /// </summary>
        private string _EmployeeID = "";

        #region Property

        public string EmployeeID
        {
            set { _EmployeeID = value; }
            get { return _EmployeeID; }
        }

        /// <summary>
        /// 当前字段前分割符
        /// </summary>
        public string CurrentPreSeparatorString
        {
            get { return this.PreSeparator; }
            set
            {
                // Notifies only CurrentSerialNumberString, since the separator matters here only
                // through the composed preview.
                this.PreSeparator = value;
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 当前字段后分割符
        /// </summary>
        public string CurrentSuffSeparatorString
        {
            get { return this.SuffSeparator; }
            set
            {
                this.SuffSeparator = value;
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 当前字段日期分割符
        /// </summary>
        public string CurrentDateSeparatorString
        {
            get { return this.DateSeparator; }
            set
            {
                // These characters are ones that custom DateTime format strings treat as
                // specifiers, literals or escapes; the separator is later merged into the date
                // format through TransferDataFormat, so one of them in the separator could be read
                // as part of the format.
                char[] chars = new char[] { 'y', 'M', 'm', 'h', 'd', 's', 't', 'f', 'g', 'z', '%', '\'', '"', '\\' };
                if (StringHelper.ValidateStringByChars(value, chars) == false)
                {
                    // A rejected value throws before DateSeparator is touched, so the previous
                    // separator stays in place.
                    throw new Exception("Invalid Value");
                }
                this.DateSeparator = value;
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }
        #endregion Property

        #region 扩展Property

        public SerialType CurrentSerialType
        {
            get
            {
                if (this.SerialTypeID.HasValue == false)
                {
                    // Reading with no type stored writes DUT into SerialTypeID as a default,
                    // without a change notification, so a plain read changes the record.
                    this.SerialTypeID = SerialType.DUT;
                    return SerialNumberHelper.GetSerialType(this.SerialTypeID.Value);
                }
                else
                {
                    return SerialNumberHelper.GetSerialType(this.SerialTypeID.Value);
                }
            }
            set
            {
                // Choosing the type already stored returns early, so no change event is raised.
                if (this.SerialTypeID == value.SerialTypeID) { return; }
                this.SerialTypeID = value.SerialTypeID;
                this.OnPropertyChanged("CurrentSerialType");
            }
        }

        /// <summary>
        /// 当前序号字段类型属性
        /// </summary>
        public SerialField CurrentSerialField
        {
            get
            {
                if (this.SerialFieldID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetSerialField(this.SerialFieldID.Value); }
            }
            set
            {
                if (value == null)
                {
                    // Clearing always notifies, even when SerialFieldID was already null.
                    this.SerialFieldID = null;
                    this.OnPropertyChanged("CurrentSerialField");
                }
                else
                {
                    if (this.SerialFieldID == value.SerialFieldID) { return; }
                    this.SerialFieldID = value.SerialFieldID;
                    this.OnPropertyChanged("CurrentSerialField");
                }
            }
        }

        /// <summary>
        /// 当前前修饰属性
        /// </summary>
        public PrefixSuffix CurrentPrefix
        {
            get
            {
                if (this.PrefixID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetPrefixSuffix(this.PrefixID.Value); }
            }
            set
            {
                if (value == null)
                {
                    // Removing the prefix also empties the prefix text and clears the date
                    // identifier; clearing the identifier in turn clears its style, so no leftover
                    // prefix part reaches the preview.
                    this.PrefixID = null;
                    this.CurrentPrefixString = string.Empty;
                    this.CurrentPreIdentifier = null;
                    // The enable flags and reset visibility are notified because their getters
                    // depend on CurrentPrefix, and re-reading them also clears values the new mode
                    // cannot use.
                    this.OnPropertyChanged("CurrentPrefix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStringEnable");
                    this.OnPropertyChanged("CurrentPreStyleEnable");
                    this.OnPropertyChanged("CurrentPreSeparatorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");

                }
                else
                {
                    // Re-selecting the same mode returns without notifications; a different mode
                    // keeps the existing text, identifier and separator until the enable-flag
                    // getters clear them on their next read.
                    if (this.PrefixID == value.PrefixSuffixID) { return; }
                    this.PrefixID = value.PrefixSuffixID;
                    this.OnPropertyChanged("CurrentPrefix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStringEnable");
                    this.OnPropertyChanged("CurrentPreStyleEnable");
                    this.OnPropertyChanged("CurrentPreSeparatorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
            }
        }

        /// <summary>
        /// 当前修饰是否允许文字输入
        /// </summary>
        public bool CurrentPreStringEnable
        {
            get
            {
                // PrefixSuffixID codes follow the switch in CurrentSerialNumberString: 100 text,
                // 200 date, 300 text then date, 400 date then separator, 500 text, date and
                // separator. Text is used only by 100, 300 and 500, so 200, 400 and no prefix
                // disable it.
                if (this.CurrentPrefix == null || this.CurrentPrefix.PrefixSuffixID == 200 || this.CurrentPrefix.PrefixSuffixID == 400)
                {
                    // Reading the flag in a disabled state empties the stored prefix text, which
                    // notifies CurrentPrefixString and the preview; a binding that reads this flag
                    // therefore also clears data.
                    this.CurrentPrefixString = string.Empty;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // Assignments are ignored; the value is derived from CurrentPrefix.
            set { }
        }

        /// <summary>
        /// 当前修饰是否允许日期格式输入
        /// </summary>
        public bool CurrentPreStyleEnable
        {
            get
            {
                // Only mode 100 has no date part, so it and no prefix disable the date style; the
                // getter then clears the identifier, which also clears its style.
                if (this.CurrentPrefix == null || this.CurrentPrefix.PrefixSuffixID == 100)
                {
                    this.CurrentPreIdentifier = null;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前修饰是否允许分隔符输入
        /// </summary>
        public bool CurrentPreSeparatorEnable
        {
            get
            {
                // Only modes 400 and 500 place a separator, so 100, 200, 300 and no prefix disable
                // it, and the getter empties the stored separator.
                if (this.CurrentPrefix == null || this.CurrentPrefix.PrefixSuffixID == 100 || this.CurrentPrefix.PrefixSuffixID == 200 || this.CurrentPrefix.PrefixSuffixID == 300)
                {
                    this.CurrentPreSeparatorString = string.Empty;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前前修饰字符串
        /// </summary>
        public string CurrentPrefixString
        {
            get { return this.Prefix; }
            set
            {
                this.Prefix = value;
                this.OnPropertyChanged("CurrentPrefixString");
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 当前修饰前日期标识属性
        /// </summary>
        public Identifier CurrentPreIdentifier
        {
            get
            {
                if (this.PreIndentifierID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetIdentifier(this.PreIndentifierID.Value); }
            }
            set
            {
                if (value == null)
                {
                    this.PreIndentifierID = null;
                    this.CurrentPreIdentifierStyle = null;
                    this.OnPropertyChanged("CurrentPreIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
                else
                {
                    // The same identifier returns early, so a style already chosen is kept instead
                    // of being reset to the first one.
                    if (this.PreIndentifierID == value.IdentifierID) { return; }
                    this.PreIndentifierID = value.IdentifierID;
                    // A newly chosen identifier takes the first entry of its IdentifierStyleList
                    // as its style, so that list must hold at least one entry.
                    this.CurrentPreIdentifierStyle = value.IdentifierStyleList[0];
                    this.OnPropertyChanged("CurrentPreIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
            }
        }

        /// <summary>
        /// 当前修饰前日期标识格式属性
        /// </summary>
        public IdentifierStyle CurrentPreIdentifierStyle
        {
            get
            {
                if (this.PreStyleID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetIdentifierStyle(this.PreStyleID.Value); }
            }
            set
            {
                if (value == null)
                {
                    this.PreStyleID = null;
                    this.OnPropertyChanged("CurrentPreIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
                else
                {
                    if (this.PreStyleID == value.IdentifierStyleID) { return; }
                    this.PreStyleID = value.IdentifierStyleID;
                    this.OnPropertyChanged("CurrentPreIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
            }
        }

        /// <summary>
        /// 当前修饰是否允许选择日期标识重置选项
        /// </summary>
        public bool CurrentPreStyleResetEnable
        {
            get
            {
                // The prefix reset option stays available while either the prefix or the suffix
                // has a date style, which is why the suffix style setter also notifies this
                // property; with neither, PreReset is forced false.
                if (this.CurrentPreIdentifierStyle == null && this.CurrentSuffIdentifierStyle == null)
                {
                    this.PreReset = false;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前修饰是否允许选择日期标识重置选项
        /// </summary>
        public bool CurrentStyleResetVisibility
        {
            get
            {
                // Because && short-circuits, the suffix flag is read only when the prefix flag is
                // false, and each flag read runs that getter's clearing side effect; PreReset is
                // forced false when neither side can carry a date.
                if (this.CurrentPreStyleEnable == false && this.CurrentSufStyleEnable == false)
                {
                    this.PreReset = false;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前后修饰属性
        /// </summary>
        public PrefixSuffix CurrentSuffix
        {
            get
            {
                if (this.SuffixID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetPrefixSuffix(this.SuffixID.Value); }
            }
            set
            {
                if (value == null)
                {
                    this.SuffixID = null;
                    this.CurrentSuffixString = string.Empty;
                    this.CurrentSuffIdentifier = null;
                    this.OnPropertyChanged("CurrentSuffix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStringEnable");
                    this.OnPropertyChanged("CurrentSufStyleEnable");
                    this.OnPropertyChanged("CurrentSufSeprartorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
                else
                {
                    if (this.SuffixID == value.PrefixSuffixID) { return; }
                    this.SuffixID = value.PrefixSuffixID;
                    this.OnPropertyChanged("CurrentSuffix");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStringEnable");
                    this.OnPropertyChanged("CurrentSufStyleEnable");
                    this.OnPropertyChanged("CurrentSufSeprartorEnable");
                    this.OnPropertyChanged("CurrentStyleResetVisibility");
                }
            }
        }

        /// <summary>
        /// 当前后修饰是否允许输入字符串
        /// </summary>
        public bool CurrentSufStringEnable
        {
            get
            {
                // Same mode codes as the prefix: suffix text is used only by 100, 300 and 500, and
                // a disabled state empties the stored suffix text on read.
                if (this.CurrentSuffix == null || this.CurrentSuffix.PrefixSuffixID == 200 || this.CurrentSuffix.PrefixSuffixID == 400)
                {
                    this.CurrentSuffixString = string.Empty;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前后修饰是否允许输入日期格式
        /// </summary>
        public bool CurrentSufStyleEnable
        {
            get
            {
                // Mode 100 and no suffix have no date part, so reading this clears the suffix
                // identifier and, through it, its style.
                if (this.CurrentSuffix == null || this.CurrentSuffix.PrefixSuffixID == 100)
                {
                    this.CurrentSuffIdentifier = null;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前后修饰是否允许输入分隔符
        /// </summary>
        public bool CurrentSufSeprartorEnable
        {
            get
            {
                // Only modes 400 and 500 use the suffix separator; otherwise the getter empties
                // it.
                if (this.CurrentSuffix == null || this.CurrentSuffix.PrefixSuffixID == 100 || this.CurrentSuffix.PrefixSuffixID == 200 || this.CurrentSuffix.PrefixSuffixID == 300)
                {
                    this.CurrentSuffSeparatorString = string.Empty;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前后修饰字符串
        /// </summary>
        public string CurrentSuffixString
        {
            get { return this.Suffix; }
            set
            {
                this.Suffix = value;
                this.OnPropertyChanged("CurrentSuffixString");
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 当前修饰后日期标识属性
        /// </summary>
        public Identifier CurrentSuffIdentifier
        {
            get
            {
                if (this.SuffIndentifierID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetIdentifier(this.SuffIndentifierID.Value); }
            }
            set
            {
                if (value == null)
                {
                    this.SuffIndentifierID = null;
                    this.CurrentSuffIdentifierStyle = null;
                    this.OnPropertyChanged("CurrentSuffIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
                else
                {
                    if (this.SuffIndentifierID == value.IdentifierID) { return; }
                    this.SuffIndentifierID = value.IdentifierID;
                    // As with the prefix, the first style in the identifier's list becomes the
                    // suffix style, so the list must not be empty.
                    this.CurrentSuffIdentifierStyle = value.IdentifierStyleList[0];
                    this.OnPropertyChanged("CurrentSuffIdentifier");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
            }
        }

        /// <summary>
        /// 当前修饰后日期标识格式属性
        /// </summary>
        public IdentifierStyle CurrentSuffIdentifierStyle
        {
            get
            {
                if (this.SuffStyleID.HasValue == false) { return null; }
                else { return SerialNumberHelper.GetIdentifierStyle(this.SuffStyleID.Value); }
            }
            set
            {
                if (value == null)
                {
                    this.SuffStyleID = null;
                    this.OnPropertyChanged("CurrentSuffIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStyleResetEnable");
                    // The prefix reset flag is notified too, because its getter checks the suffix
                    // style as well.
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
                else
                {
                    if (this.SuffStyleID == value.IdentifierStyleID) { return; }
                    this.SuffStyleID = value.IdentifierStyleID;
                    this.OnPropertyChanged("CurrentSuffIdentifierStyle");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                    this.OnPropertyChanged("CurrentSufStyleResetEnable");
                    this.OnPropertyChanged("CurrentPreStyleResetEnable");
                }
            }
        }

        /// <summary>
        /// 当前修饰是否允许选择日期标识重置选项
        /// </summary>
        public bool CurrentSufStyleResetEnable
        {
            get
            {
                // This flag checks only the suffix style; with none, SuffReset is forced false.
                if (this.CurrentSuffIdentifierStyle == null)
                {
                    this.SuffReset = false;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { }
        }

        /// <summary>
        /// 当前数据开始
        /// </summary>
        public long CurrentDataBegin
        {
            get { return this.DataBegin; }
            set
            {
                // An equal value returns early, so no notifications are raised.
                if (value == this.DataBegin) { return; }
                this.DataBegin = value;
                // The digit count grows to fit the new start value and is never reduced here: with
                // DataDigit 3, setting 12345 gives a text length of 5, so DataDigit becomes 5. The
                // length comes from ToString, so a minus sign counts as a digit.
                if (this.CurrentDataDigit < value.ToString().Length)
                {
                    this.CurrentDataDigit = value.ToString().Length;
                    this.OnPropertyChanged("CurrentDataDigit");
                }
                this.OnPropertyChanged("CurrentDataBegin");
                this.OnPropertyChanged("CurrentSerialNumberString");
            }
        }

        /// <summary>
        /// 当前数据位数
        /// </summary>
        public int CurrentDataDigit
        {
            get { return this.DataDigit; }
            set
            {
                if (value == this.DataDigit) { return; }
                // A digit count shorter than the start value's text is refused: with DataBegin
                // 1234, setting 3 leaves DataDigit unchanged. The notification still fires so a
                // bound control reads back the kept value.
                if (value < this.CurrentDataBegin.ToString().Length)
                {
                    this.OnPropertyChanged("CurrentDataDigit");
                }
                else
                {
                    this.DataDigit = value;
                    this.OnPropertyChanged("CurrentDataDigit");
                    this.OnPropertyChanged("CurrentSerialNumberString");
                }
            }
        }

        /// <summary>
        /// 当前序列号字符串
        /// </summary>
        public string CurrentSerialNumberString
        {
            get
            {
                #region 获取前修饰日期字符串

                string preDateString = string.Empty;

                // Prefix date text is computed only when a style is chosen and the identifier ID
                // is 100, 200, 300 or 400; otherwise it stays empty.
                if (this.CurrentPreIdentifierStyle != null && new int[] { 100, 200, 300, 400 }.Contains(this.CurrentPreIdentifier.IdentifierID))
                {
                    string dateFormat = this.CurrentPreIdentifierStyle.Name;
                    // The style name and the date separator go through TransferDataFormat, and the
                    // result is used as a DateTime format for the current local time.
                    dateFormat = SerialNumberHelper.TransferDataFormat(dateFormat, this.CurrentDateSeparatorString);
                    preDateString = DateTime.Now.ToString(dateFormat);
                }

                // The %EmployeeID% placeholder is replaced in a copy, so the stored Prefix keeps it.
                string prefix = this.Prefix;
                if (!string.IsNullOrEmpty(this.Prefix))
                {
                    prefix = this.Prefix.Replace("%EmployeeID%", this.EmployeeID);
                }

                // The prefix separator starts as an empty string and gets the placeholder replaced
                // only when one is stored.
                string preSeparator = "";
                if (!string.IsNullOrEmpty(this.CurrentPreSeparatorString))
                {
                    preSeparator = this.CurrentPreSeparatorString.Replace("%EmployeeID%", this.EmployeeID);
                }

                string preString = string.Empty;
                if (this.CurrentPrefix != null)
                {
                    // The mode picks which parts form the prefix: with text AB, date text D and
                    // separator -, mode 300 gives ABD and mode 500 gives ABD-. Any other code, or
                    // no prefix, leaves it empty.
                    switch (this.CurrentPrefix.PrefixSuffixID)
                    {
                        case 100:
                            preString = prefix;
                            break;
                        case 200:
                            preString = preDateString;
                            break;
                        case 300:
                            preString = prefix + preDateString;
                            break;
                        case 400:
                            preString = preDateString + preSeparator;
                            break;
                        case 500:
                            preString = prefix + preDateString + preSeparator;
                            break;
                        default:
                            break;
                    }
                }

                #endregion 获取前修饰日期字符串

                #region 获取数值字符串

                // The counter format is DataDigit zeros, so DataBegin 42 with DataDigit 5 prints
                // 00042, and values with more digits print in full. With DataDigit 0 the format is
                // empty and the number prints unpadded.
                string formatString = "0";
                StringBuilder stringBuilder = new StringBuilder(this.DataDigit);
                for (int i = 0; i < this.DataDigit; i++)
                    stringBuilder.Append("0");
                formatString = stringBuilder.ToString();

                //如果日期，重置选项为真，则进行处理
                if (IsNew == false)
                {
                    // For saved records, the stored prefix date value is compared with the current
                    // time formatted by the raw style name. When they differ, the new value is
                    // stored, and with PreReset set the counter returns to DataBeginOrigin.
                    // DataBegin is written directly, so no notification fires and DataDigit is not
                    // adjusted; an empty stored value skips the check.
                    if (this.PreStyleID != null && string.IsNullOrEmpty(this.PreIndentifierValue) == false)
                    {
                        if (this.PreIndentifierValue != DateTime.Now.ToString(this.CurrentPreIdentifierStyle.Name))
                        {
                            PreIndentifierValue = DateTime.Now.ToString(this.CurrentPreIdentifierStyle.Name);
                            if (PreReset == true)
                            {
                                this.DataBegin = DataBeginOrigin;
                            }
                        }
                    }

                    // Same rollover check for the suffix date value, reset by SuffReset.
                    if (this.SuffStyleID != null && string.IsNullOrEmpty(this.SuffIndentifierValue) == false)
                    {
                        if (this.SuffIndentifierValue != DateTime.Now.ToString(this.CurrentSuffIdentifierStyle.Name))
                        {
                            SuffIndentifierValue = DateTime.Now.ToString(this.CurrentSuffIdentifierStyle.Name);
                            if (SuffReset == true)
                            {
                                this.DataBegin = DataBeginOrigin;
                            }
                        }
                    }
                }

                // The counter is formatted after any rollover reset, so a reset start value is
                // what appears in this string.
                string dataString = this.DataBegin.ToString(formatString);

                #endregion 获取数值字符串

                #region 获取后修饰日期字符串

                string sufDateString = string.Empty;

                // Suffix date text follows the same rule as the prefix: a style must be chosen and
                // the identifier ID must be 100 to 400.
                if (this.CurrentSuffIdentifierStyle != null && new int[] { 100, 200, 300, 400 }.Contains(this.CurrentSuffIdentifier.IdentifierID))
                {
                    string dateFormat = this.CurrentSuffIdentifierStyle.Name;
                    dateFormat = SerialNumberHelper.TransferDataFormat(dateFormat, this.CurrentDateSeparatorString);
                    sufDateString = DateTime.Now.ToString(dateFormat);
                }

                string suffix = this.Suffix;
                if (!string.IsNullOrEmpty(this.Suffix))
                {
                    // Suffix and SuffSeparator get the placeholder replaced in local copies, so
                    // the stored fields keep it.
                    suffix = this.Suffix.Replace("%EmployeeID%", this.EmployeeID);
                }

                // Starts from the stored value, which may be null; string concatenation below
                // treats null as empty.
                string suffSeparator = this.SuffSeparator;
                if (!string.IsNullOrEmpty(this.SuffSeparator))
                {
                    suffSeparator = this.SuffSeparator.Replace("%EmployeeID%", this.EmployeeID);
                }

                string sufString = string.Empty;
                if (this.CurrentSuffix != null)
                {
                    // Same mode codes as the prefix switch, applied to the suffix text, suffix
                    // date and suffix separator.
                    switch (this.CurrentSuffix.PrefixSuffixID)
                    {
                        case 100:
                            sufString = suffix;
                            break;
                        case 200:
                            sufString = sufDateString;
                            break;
                        case 300:
                            sufString = suffix + sufDateString;
                            break;
                        case 400:
                            sufString = sufDateString + suffSeparator;
                            break;
                        case 500:
                            sufString = suffix + sufDateString + suffSeparator;
                            break;
                        default:
                            break;
                    }
                }

                #endregion 获取后修饰日期字符串

                // The preview is the prefix part, padded counter and suffix part joined directly,
                // with only the separators the modes add.
                return string.Format("{0}{1}{2}", preString, dataString, sufString);
            }
            // Assignments are ignored; the string is composed afresh on each read.
            set { }
        }

        public string CurrentIsEnable
        {
            // IsEnable is exposed as the strings EnableYes or EnableNo.
            get { return this.IsEnable == true ? "EnableYes" : "EnableNo"; }
            set
            {
                if (value == null) { return; }
                // Any non-null string other than EnableYes means false, and an unchanged value
                // returns early without notification; null is ignored entirely.
                if ((value == "EnableYes" ? true : false) == this.IsEnable) { return; }
                this.IsEnable = value == "EnableYes" ? true : false;
                this.OnPropertyChanged("CurrentIsEnable");
            }
        }

        public bool IsNew
        {
            get
            {
                // A record counts as new until it has a non-empty ID; only saved records get the
                // date rollover check in CurrentSerialNumberString.
                if (string.IsNullOrEmpty(this.ID)) { return true; }
                else { return false; }
            }
        }
        #endregion

        #region 模拟串口输出序列号
        /// <summary>
        /// 上一个序列号
        /// </summary>
        public SerialNumber PreviousSerialNumber
        {
            get
            {
                // Reading this moves the counter back by DataIncrement through CurrentDataBegin,
                // so DataDigit may grow and notifications fire. It returns this same instance, and
                // each read steps again.
                this.CurrentDataBegin = this.CurrentDataBegin - this.DataIncrement;
                return this;
            }
        }

        /// <summary>
        /// 下一个序列号
        /// </summary>
        public SerialNumber NextSerialNumber
        {
            get
            {
                // Reading steps the counter forward by DataIncrement with the same side effects,
                // returning this instance rather than a copy.
                this.CurrentDataBegin = this.CurrentDataBegin + this.DataIncrement;
                return this;
            }
        }
        #endregion
    }
}
