/*
 * Turns a MessageDialogContent into the bindable state of the message dialog view and drives its
 * lifetime. The constructor copies the text, picks the icon, the theme colour and a merged button
 * list, and finds the button a countdown will press. OnOpenning, passed to DialogHost.Show as the
 * open handler, plays the sound and starts a thread that ticks the countdown and then closes
 * through CloseDialog with that button. OnClosing aborts that thread, and the pressed button's
 * Result becomes the value DialogHost.Show returns.
 */
using PrinoTo.Framework.MVVM;
using PrinoTo.Windows.CommonUtils;
using PrinoTo.Configuration;
using PrinoTo.FrameworkUI;
using PrinoTo.IconPacks;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Media;
using System.Threading;

namespace PrinoTo.Framework
{
    internal class MessageDialogViewModel:MaterialDialogViewModelBase
    {
        private string _title;
        private string _content;
        private ImageSource _icon;
        private int _countDownTime;
        private List<MessageDialogButtonInfo> _buttons;
        private Brush _contrastColor;
        /// <summary>
        /// CloseDialog casts a non-null parameter to MessageDialogButtonInfo, so a binding must
        /// pass the button object itself or null.
        /// </summary>
        public IDelegateCommand CloseDialogCommand { get; private set; }
        private void CloseDialog(object obj)
        {
            if (!object.Equals(obj, null))
            {
                // The button's Result becomes the value returned by the awaiting DialogHost.Show
                // call.
                DialogHost.CloseDialog(DialogHostId, ((MessageDialogButtonInfo)obj).Result);
            }
            else
            {
                // With no button, this raises MaterialDesign's routed close command with no
                // parameter and no explicit target instead of naming DialogHostId.
                DialogHost.CloseDialogCommand.Execute(null, null);
            }
        }
        #region 属性
        /// <summary>
        ///标题
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                SetPropertyValue(ref _title, value);
            }
        }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get => _content;
            set
            {
                SetPropertyValue(ref _content, value);
            }
        }
        /// <summary>
        /// 是否.Content显示Icon
        /// </summary>
        public bool IsIcon
        {
            get => _isIcon;
            set
            {
                SetPropertyValue(ref _isIcon, value);
            }
        }
        /// <summary>
        /// 是否显示分割线（预设按钮数量等于1）
        /// </summary>
        public bool IsShowLine 
        { 
            get => _isShowLine; 
            set 
            {
                SetPropertyValue(ref _isShowLine, value);
            }
        }
        /// <summary>
        /// 框体Icon
        /// </summary>
        public ImageSource Icon
        {
            get => _icon;
            set
            {
                SetPropertyValue(ref _icon, value);
            }
        }
        /// <summary>
        /// 倒计时时间
        /// </summary>
        public int CountDownTime
        {
            get => _countDownTime;
            set
            {
                SetPropertyValue(ref _countDownTime, value);
            }
        }
        /// <summary>
        /// .Panel 按钮集合
        /// </summary>
        public List<MessageDialogButtonInfo> Buttons
        {
            get => _buttons;
            set
            {
                SetPropertyValue(ref _buttons, value);
            }
        }

        /// <summary>
        /// 对比色
        /// </summary>
        public Brush ContrastColor
        {
            get => _contrastColor;
            set
            {
                SetPropertyValue(ref _contrastColor, value);
            }
        }
        /// <summary>
        /// 是否开启弹框动画提示音
        /// </summary>
        public bool IsPlaySound { get => _IsPlaySound; set => SetPropertyValue(ref _IsPlaySound, value); }
        /// <summary>
        /// 当前dialog展示的DialogHost.DialogIdentifier
        /// </summary>
        public object DialogHostId { get; set; }

        /// <summary>
        /// PrinoToMessageDialog resolves this key through IUserControlVisualizer to create the view
        /// that this object is bound to.
        /// </summary>
        public override string ViewKey => "MessageDialog";
        #endregion
        private bool _isIcon = true;
        private bool _isShowLine = true;
        private bool _IsPlaySound = true;
        /// <summary>
        /// Index into Buttons of the button the countdown presses. -1 means no countdown was asked
        /// for or no eligible button exists, and OnOpenning then skips the countdown.
        /// </summary>
        private int _countDownButtonIndex = -1;
        /// <summary>
        /// ARGB hex strings parsed by BrushConverter for ContrastColor. The dark one is kept for
        /// every theme other than Light.
        /// </summary>
        private string _darkBottomColor = "#FF2B2A2A";
        private string _lightBottomColor = "#FFF0ECEC";
        public MessageDialogViewModel(MessageDialogContent content,object dialogId)
        {
            // Kept so that CloseDialog closes the same host the dialog was shown in. It is null
            // when the dialog was shown without an identifier.
            this.DialogHostId = dialogId;
            CloseDialogCommand = new DelegateCommand(CloseDialog);
            Buttons = new List<MessageDialogButtonInfo>();
            #region 配置
            BrushConverter converter = new BrushConverter();
            ContrastColor = (Brush)converter.ConvertFromString(this._darkBottomColor); ;
            if (UserConfig.Instance.Theme == ThemeType.Light)
            {
                ContrastColor = (Brush)converter.ConvertFromString(this._lightBottomColor);
            }
            #endregion
            Title = content.Title;
            Content = content.Content;
            CountDownTime = content.CountDownTime;
            IsPlaySound = content.IsPlaySound;
            #region 图标
            // Any custom key that is not null is used instead of the Icon enum.
            if (!object.Equals(content.CustomIconKey, null))
            {
                this.Icon = SvgIconHelper.GetSVGSourceByKey(content.CustomIconKey);
            }
            else
            {
                // None falls back to the information icon; any value not listed leaves Icon null.
                switch (content.Icon)
                {
                    case MessageDialogIcon.None:
                        this.Icon = SvgIconHelper.GetSVGSourceByKey("indication_information_iconDrawingImage");
                        break;
                    case MessageDialogIcon.Error:
                        this.Icon = SvgIconHelper.GetSVGSourceByKey("indication_error_iconDrawingImage");
                        break;
                    case MessageDialogIcon.Information:
                        this.Icon = SvgIconHelper.GetSVGSourceByKey("indication_information_iconDrawingImage");
                        break;
                    case MessageDialogIcon.Question:
                        this.Icon = SvgIconHelper.GetSVGSourceByKey("indication_inquiry_iconDrawingImage");
                        break;
                    case MessageDialogIcon.Warning:
                        this.Icon = SvgIconHelper.GetSVGSourceByKey("indication_warning_iconDrawingImage");
                        break;
                    case MessageDialogIcon.Succeed:
                        this.Icon = SvgIconHelper.GetSVGSourceByKey("indication_success_iconDrawingImage");
                        break;
                }
            }
            #endregion
            #region 按钮
            // Presets come first and custom buttons after them; a null or empty list is skipped.
            if (!object.Equals(content.PreSetButtons, null) && content.PreSetButtons.Count != 0)
            {
                this.Buttons.AddRange(content.PreSetButtons);
            }
            if (!object.Equals(content.CustomButtons, null) && content.CustomButtons.Count != 0)
            {
                this.Buttons.AddRange(content.CustomButtons);
            }
            // Worked example with Cancel, No, Yes: GridColum becomes 2, 1, 0, which mirrors list
            // order across the grid. Cancel and No get IsShowEndLine, while the last button, Yes,
            // does not.
            if (this.Buttons.Count > 1)
            {                
                // These writes change the button objects themselves, including any that came from
                // the caller's customButtons list.
                for (int i = 0; i < this.Buttons.Count; i++)
                {
                    this.Buttons[i].GridColum = this.Buttons.Count - 1 - i;
                    if (i != this.Buttons.Count - 1)
                    {
                        this.Buttons[i].IsShowEndLine = true;
                    }
                }
                // With two or more buttons, IsShowEndLine draws the separators; with zero or one
                // button, IsShowLine is turned on instead.
                this.IsShowLine = false;
            }
            else
            {
                this.IsShowLine = true;
            }
            // Picks the first countdown-eligible button in list order. Preset OK and Yes buttons
            // qualify, and custom buttons qualify only if their IsCountDown is set.
            if (content.CountDownTime != 0)
            {
                for (int i = 0; i < this.Buttons.Count; i++)
                {
                    if (this.Buttons[i].IsCountDown)
                    {
                        this._countDownButtonIndex = i;
                        break;
                    }
                }
            }
            #endregion
        }

        public override void OnOpenning(object sender, DialogOpenedEventArgs eventArgs)
        {
            base.OnOpenning(sender, eventArgs);
            /////////////////////////////播放弹窗动画声音////////////////////////////////
            if(IsPlaySound)SoundHelper.PlayShowDialog();
            /////////////////////////////倒计时////////////////////////////////////
            if (this.CountDownTime == 0 || this._countDownButtonIndex == -1)
            {
                return;
            }
            // The one-second sleeps run on their own thread, and only the final close goes through
            // DispatcherInvoke.
            _timeCountDownThred = new Thread(() => {
                // The original label is captured once so that each update appends to it. Example:
                // OK with CountDownTime 3 shows OK(3), then OK(2), OK(1) and OK(0) a second apart,
                // then closes with that button's Result.
                string content = this.Buttons[this._countDownButtonIndex].Content;
                this.Buttons[this._countDownButtonIndex].Content = content + "(" + this.CountDownTime.ToString() + ")";
                // CountDownTime itself is decremented, so the bound value counts down too. A
                // negative start skips the loop and closes at once.
                while (this.CountDownTime > 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    this.CountDownTime--;
                    this.Buttons[this._countDownButtonIndex].Content = content + "(" + this.CountDownTime.ToString() + ")";
                }
                this.DispatcherInvoke(() =>
                {
                    this.CloseDialog(this.Buttons[this._countDownButtonIndex]);
                });
            });
            _timeCountDownThred.Start();
        }
        private Thread _timeCountDownThred;
        public override void OnClosing(object sender, DialogClosingEventArgs eventArgs)
        {
            base.OnClosing(sender, eventArgs);
            if (!object.Equals(_timeCountDownThred, null))
            {
                // Stops a countdown that is still running so that it cannot press its button after
                // the dialog has closed by another path.
                _timeCountDownThred.Abort();
            }
        }
    }

}
