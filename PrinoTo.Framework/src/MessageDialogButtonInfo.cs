/*
 * Describes one dialog button: its label, the value the dialog closes with, whether a countdown
 * may press it, and layout flags that MessageDialogViewModel fills in when it arranges the
 * buttons.
 */
using PrinoTo.Windows.Mvvm;
using MaterialDesignThemes.Wpf;
using System.Windows;

namespace PrinoTo.Framework
{
    public class MessageDialogButtonInfo:ViewModel
    {
        public string Content
        {
            get => _content;
            set
            {
                // Goes through SetPropertyValue, unlike the auto-properties beside it, because the
                // countdown rewrites this label while the dialog is on screen.
                SetPropertyValue(ref _content, value);
            }
        }
        /// <summary>
        /// 是否在DialogIdentifier 倒计时结束时执行（DialogIdentifier设置CountDownTime>0时才会启用）
        /// </summary>
        public bool IsCountDown { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// 关闭DialogIdentifier 返回值（message.Reuslt）
        /// </summary>
        public object Result { get; set; }
        public int GridColum { get; set; }
        /// <summary>
        /// 为true则添加竖线分割按钮
        /// </summary>
        public bool IsShowEndLine { get; set; }
        private string _content;
    }
}
