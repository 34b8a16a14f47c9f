/*
 * Carries the settings for one message dialog (text, icon choice, countdown, sound and two button
 * lists) from the PrinoToMessageDialog helpers to the MessageDialogViewModel constructor, which
 * reads it once. GetPreSetButtons turns a MessageDialogButton choice into new, localized button
 * objects by calling GetButtonInfoByResult once per button.
 */
using PrinoTo.Windows.Mvvm;
using System.Collections.Generic;
using System.Windows;

namespace PrinoTo.Framework
{
    /// <summary>
    /// Plain settings holder in which only the sound flag starts as true. A CustomIconKey that is
    /// not null is used instead of Icon, and a CountDownTime of 0 means no countdown.
    /// </summary>
    internal  class MessageDialogContent:ViewModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 框体内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 自定义图标key(不设置显示默认info图标)
        /// </summary>
        public string CustomIconKey { get; set; }
        /// <summary>
        /// 弹框标签
        /// </summary>
        public MessageDialogIcon Icon { get; set; }
        /// <summary>
        /// 倒计时时间 0
        /// </summary>
        public int CountDownTime { get; set; }
        /// <summary>
        /// 是否开启弹框动画提示音
        /// </summary>
        public bool IsPlaySound { get => _IsPlaySound; set => _IsPlaySound = value; }

        /// <summary>
        /// 预设置按钮
        /// </summary>
        public List<MessageDialogButtonInfo> PreSetButtons { get; set; }

        /// <summary>
        /// 自定义Messagedialog按钮
        /// </summary>
        public List<MessageDialogButtonInfo> CustomButtons { get; set; }

        /// <summary>
        /// 获取预设按钮
        /// </summary>
        /// <param name="preSetButton"></param>
        /// <returns></returns>
        public static List<MessageDialogButtonInfo> GetPreSetButtons(MessageDialogButton preSetButton)
        {
            // Builds a new list of new button objects on every call, so the layout fields the view
            // model writes into them never reach another dialog. A value not handled below, such
            // as None, yields an empty list.
            List<MessageDialogButtonInfo> messageDialogButtonInfos = new List<MessageDialogButtonInfo>();
            switch (preSetButton)
            {
                case MessageDialogButton.OK:
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.OK));
                    break;
                // Cancel is added before OK, and No before Yes below. The view model mirrors list
                // order into grid columns, so the affirmative button lands in column 0, and it is
                // the first button in the list that a countdown can press.
                case MessageDialogButton.OKCancel:
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.Cancel));
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.OK));
                    break;
                case MessageDialogButton.YesNoCancel:
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.Cancel));
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.No));
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.Yes));

                    break;
                case MessageDialogButton.YesNo:
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.No));
                    messageDialogButtonInfos.Add(GetButtonInfoByResult(MessageBoxResult.Yes));
                    break;
            }
            return messageDialogButtonInfos;
        }

        private static MessageDialogButtonInfo GetButtonInfoByResult(MessageBoxResult messageBoxResult)
        {
            // Labels are looked up, by the keys OK, Cancel, Yes and No, in the language resource
            // that is current when this is called.
            LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
            MessageDialogButtonInfo messageBoxButtonInfo = null;
            switch (messageBoxResult)
            {
                // Only OK and Yes are marked default and countdown-eligible, so a countdown over
                // preset buttons closes with the affirmative result.
                case MessageBoxResult.OK:
                    messageBoxButtonInfo = new MessageDialogButtonInfo()
                    {
                        Content = rd["OK"].ToString(),
                        IsDefault = true,
                        IsCountDown = true,
                        Result = MessageBoxResult.OK
                    };
                    break;
                case MessageBoxResult.Cancel:
                    messageBoxButtonInfo = new MessageDialogButtonInfo()
                    {
                        Content = rd["Cancel"].ToString(),
                        Result = MessageBoxResult.Cancel
                    };
                    break;
                case MessageBoxResult.Yes:
                    messageBoxButtonInfo = new MessageDialogButtonInfo()
                    {
                        Content = rd["Yes"].ToString(),
                        IsDefault = true,
                        IsCountDown = true,
                        Result = MessageBoxResult.Yes
                    };
                    break;
                case MessageBoxResult.No:
                    messageBoxButtonInfo = new MessageDialogButtonInfo()
                    {
                        Content = rd["No"].ToString(),
                        Result = MessageBoxResult.No
                    };
                    break;

            }
            // Null for any result other than the four handled above; GetPreSetButtons passes only
            // those four.
            return messageBoxButtonInfo;
        }
        private bool _IsPlaySound = true;
    }
}
