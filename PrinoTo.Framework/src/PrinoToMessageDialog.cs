/*
 * Static entry points that show message dialogs and return the value each dialog closed with. The
 * ShowDialog* helpers fill a MessageDialogContent with text, a localized default title, an icon
 * kind, a countdown and preset plus custom buttons, and DialogInit wraps it in a
 * MessageDialogViewModel. DialogInit then creates the view from that view model's ViewKey and
 * awaits DialogHost.Show. The extension overloads first obtain a host identifier from a
 * WindowViewModelMainBase, run the matching static helper with it, and then pass the identifier to
 * RemoveDialogHost. The two generic Show methods do the same view creation for any
 * MaterialDialogViewModelBase.
 */
using PrinoTo.Framework.MVVM;
using PrinoTo.Core.Services;
using Selbera.Log;
using PrinoTo.Windows.Interfaces;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrinoTo.Framework;
using PrinoTo.Windows.Mvvm;
using Selbera.ExceptionISS;
using System.Timers;
using PrinoTo.IconPacks;
using PrinoTo.Configuration;
using PrinoTo.FrameworkUI;
using PrinoTo.MaterialDesignThemesBase;
using System.Windows.Controls;

namespace PrinoTo.Framework
{
    /// <summary>
    /// The ShowDialog* methods return the Result of the button, clicked or pressed by the
    /// countdown, that closed the dialog. For preset buttons this is a MessageBoxResult boxed as
    /// object, so callers compare against those values.
    /// </summary>
    public static class PrinoToMessageDialog
    {
        /// <summary>
        /// 显示MessageDialog
        /// </summary>
        /// <param name="viewModel">继承自MaterialViewModelBase</param>
        /// <returns></returns>
        public static async Task<object> Show(MaterialDialogViewModelBase viewModel)
        {
            // Generic path for any MaterialDialogViewModelBase. The view is created from the view
            // model's ViewKey and bound to it, and OnOpenning and OnClosing are passed as
            // DialogHost's opened and closing handlers, so those hooks run for every dialog shown
            // this way.
            var dialogView = ServiceLocator.Instance.Resolve<IUserControlVisualizer>().CreateUserControl(viewModel.ViewKey);
            dialogView.DataContext = viewModel;
            // With no identifier, MaterialDesign must find exactly one loaded DialogHost to use.
            return await DialogHost.Show(dialogView, viewModel.OnOpenning, viewModel.OnClosing);
        }
        /// <summary>
        /// 显示MessageDialog
        /// </summary>
        /// <param name="viewModel">继承自MaterialViewModelBase</param>
        /// <param name="dialogIdentifier">dialog唯一标识，在同一个dialogHost中不能重复</param>
        /// <returns></returns>
        public static async Task<object> Show(MaterialDialogViewModelBase viewModel, object dialogIdentifier, bool closeOnClickAway = false)
        {
            var dialogView = ServiceLocator.Instance.Resolve<IUserControlVisualizer>().CreateUserControl(viewModel.ViewKey);
            dialogView.DataContext = viewModel;
            // Targets the DialogHost whose Identifier matches. closeOnClickAway defaults to false,
            // so a click on the overlay does not close the dialog.
            return await DialogHost.Show(dialogView, dialogIdentifier, viewModel.OnOpenning, viewModel.OnClosing, closeOnClickAway);
        }

        #region 主窗口全局MessageDialog
        /// <summary>
        /// Shared by every ShowDialog* helper; it is the one place where a MessageDialogViewModel
        /// is built and shown.
        /// </summary>
        private static async Task<object> DialogInit(MessageDialogContent messageDialogContent, object dialogIdentifier)
        {
            // The same identifier goes to the view model, so its CloseDialog and its countdown
            // close this same host.
            MessageDialogViewModel viewModel = new MessageDialogViewModel(messageDialogContent, dialogIdentifier);
            var dialogView = ServiceLocator.Instance.Resolve<IUserControlVisualizer>().CreateUserControl(viewModel.ViewKey);
            dialogView.DataContext = viewModel;
            // A null identifier selects the DialogHost.Show overload that takes no identifier, and
            // the view model's DialogHostId is then null too.
            if (object.Equals(dialogIdentifier, null))
            {
                return await DialogHost.Show(dialogView, viewModel.OnOpenning, viewModel.OnClosing);
            }
            else
            {
                // closeOnClickAway is fixed to false, so the dialog ends only through a button,
                // the countdown or a close command.
                return await DialogHost.Show(dialogView, dialogIdentifier, viewModel.OnOpenning, viewModel.OnClosing, false);
            }
        }

        #region 通过默认唯一标识_guid 出框消息
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <param name="isPlaySound">是否播放弹框提示音</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogSucceed(string content, string title = "", object dialogIdentifier = null, int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null, bool isPlaySound = true)
        {
            // Only an exactly empty title is replaced by the localized Tip text; a null title
            // passes through unchanged.
            if (title == "")
            {
                // The resource is fetched on every call, so the title follows the language that is
                // active when the dialog is requested.
                LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
                title = rd["Tip"].ToString();
            }
            // Preset buttons are built new for each call, and the view model appends any
            // customButtons after them. The default OK preset therefore still shows next to custom
            // buttons unless presetButton is None.
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                Icon = MessageDialogIcon.Succeed,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons,
                IsPlaySound = isPlaySound,
            };
            // Completes only when the dialog closes, with the closing button's Result, for example
            // MessageBoxResult.OK for the default OK button.
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <param name="isPlaySound">是否播放弹框提示音</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogInfo(string content, string title = "", object dialogIdentifier = null, int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null, bool isPlaySound = true)
        {
            // Identical to ShowDialogSucceed except that the dialog shows the Information icon.
            if (title == "")
            {
                LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
                title = rd["Tip"].ToString();
            }
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                Icon = MessageDialogIcon.Information,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons,
                IsPlaySound = isPlaySound,
            };
            // Result is whatever closed the dialog, for example MessageBoxResult.OK for the
            // default button, or the Result of a custom button.
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogQuestion(string content, string title = "", object dialogIdentifier = null, int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.YesNo, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Differs from the others: the default title key is Question, the default preset is
            // YesNo, and there is no isPlaySound parameter, so the sound flag keeps its initial
            // value of true.
            if (title == "")
            {
                LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
                title = rd["Question"].ToString();
            }
            // With YesNo the button list is No, Yes. Yes is the countdown target and lands in grid
            // column 0.
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                Icon = MessageDialogIcon.Question,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons
            };
            // For the YesNo default this is MessageBoxResult.Yes or MessageBoxResult.No, or else
            // the Result of a custom button.
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogWarning(string content, string title = "", object dialogIdentifier = null, int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Uses the Warning title key and, like ShowDialogQuestion, takes no sound parameter,
            // so the sound flag stays true.
            if (title == "")
            {
                LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
                title = rd["Warning"].ToString();
            }
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                Icon = MessageDialogIcon.Warning,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons
            };
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <param name="isPlaySound">是否播放弹框提示音</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogError(string content, string title = "", object dialogIdentifier = null, int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null, bool isPlaySound = true)
        {
            // Uses the localized Error title and the error icon, and passes the sound flag
            // through.
            if (title == "")
            {
                LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
                title = rd["Error"].ToString();
            }
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                Icon = MessageDialogIcon.Error,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons,
                IsPlaySound = isPlaySound,
            };
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialog(string content, string title = "", object dialogIdentifier = null, int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Plain variant with the Tip title and MessageDialogIcon.None, which the view model
            // shows as the information icon. The sound flag is not set and stays true.
            if (title == "")
            {
                LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
                title = rd["Tip"].ToString();
            }
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                Icon = MessageDialogIcon.None,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons,
            };
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        /// <summary>
        /// MessageDialog弹框
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="dialogIdentifier">弹框唯一标识，为空默认使用主窗口唯一标识</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="customSvgKey">自定义svg图标资源key</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogCustom(string content, string title = "",  object dialogIdentifier = null, int countDownSecond = 0, string customSvgKey = "", MessageDialogButton presetButton = MessageDialogButton.None, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Custom variant: the title is used exactly as given, with no localized default, and
            // the icon comes from customSvgKey instead of the Icon enum.
            MessageDialogContent messageDialogContent = new MessageDialogContent()
            {
                Title = title,
                Content = content,
                CustomIconKey = customSvgKey,
                CountDownTime = countDownSecond,
                PreSetButtons = MessageDialogContent.GetPreSetButtons(presetButton),
                CustomButtons = customButtons,
            };
            // The default preset None produces no preset buttons, so unless presetButton is set,
            // only customButtons appear.
            return await DialogInit(messageDialogContent, dialogIdentifier);
        }
        #endregion

        #region 通过自定义唯一标识 出框消息
        /// <summary>
        /// 弹框
        /// </summary>
        /// <param name="windowViewModel"></param>
        /// <param name="messageDialogContent"></param>
        /// <returns></returns>
        private static async Task<object> DialogInit(this WindowViewModelMainBase windowViewModel, MessageDialogContent messageDialogContent)
        {
            // Order matters: obtain an identifier from the window view model, show and await the
            // dialog under it, and only after it closes call RemoveDialogHost with that
            // identifier.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await DialogInit(messageDialogContent, dialogIdentifier);
            // This call waits for the dialog's result, so it never runs while the dialog is still
            // open.
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            return relust;
        }

        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <param name="isPlaySound">是否播放弹框提示音</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogSucceed(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null, bool isPlaySound = true)
        {
            // Extension form of ShowDialogSucceed. The identifier from GetDialogHostIdentifier is
            // passed as dialogIdentifier, so DialogInit takes the identified DialogHost.Show path
            // instead of the identifier-less one.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            // Title defaulting, icon and buttons are handled by the static overload exactly as for
            // a direct call.
            object relust = await PrinoToMessageDialog.ShowDialogSucceed(content, title, dialogIdentifier, countDownSecond, presetButton, customButtons, isPlaySound);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            // RemoveDialogHost has already run when the result reaches the caller.
            return relust;
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <param name="isPlaySound">是否播放弹框提示音</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogInfo(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null, bool isPlaySound = true)
        {
            // Same sequence of getting the identifier, showing and calling RemoveDialogHost as
            // ShowDialogSucceed, forwarding the sound flag.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await PrinoToMessageDialog.ShowDialogInfo(content, title, dialogIdentifier, countDownSecond, presetButton, customButtons, isPlaySound);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            return relust;
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogQuestion(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.YesNo, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Takes no isPlaySound here either, and the forwarded call leaves sound on.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await PrinoToMessageDialog.ShowDialogQuestion(content, title, dialogIdentifier, countDownSecond, presetButton, customButtons);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            return relust;
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogWarning(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Forwards to ShowDialogWarning with the identifier obtained from this window view
            // model.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await PrinoToMessageDialog.ShowDialogWarning(content, title, dialogIdentifier, countDownSecond, presetButton, customButtons);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            return relust;
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <param name="isPlaySound">是否播放弹框提示音</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogError(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null, bool isPlaySound = true)
        {
            // Error variant; the static ShowDialogError handles title, icon and sound.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await PrinoToMessageDialog.ShowDialogError(content, title, dialogIdentifier, countDownSecond, presetButton, customButtons, isPlaySound);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            return relust;
        }
        /// <summary>
        /// MessageDialog弹框_answerBox图标
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialog(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, MessageDialogButton presetButton = MessageDialogButton.OK, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Plain variant under this window's identifier; the None icon still shows the
            // information image.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await PrinoToMessageDialog.ShowDialog(content, title, dialogIdentifier, countDownSecond, presetButton, customButtons);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            return relust;
        }
        /// <summary>
        /// MessageDialog弹框
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="title">标题</param>
        /// <param name="countDownSecond">倒计时秒数</param>
        /// <param name="customSvgKey">自定义svg图标</param>
        /// <param name="presetButton">预设按钮类型，自定义时 customButtons不能为空</param>
        /// <param name="customButtons">自定义按钮，preSetButton为自定义时customButtons不能为空</param>
        /// <returns>弹框返回的dialog.Result/DialogHost.Result</returns>
        public static async Task<object> ShowDialogCustom(this WindowViewModelMainBase windowViewModel, string content, string title = "", int countDownSecond = 0, string customSvgKey = "", MessageDialogButton presetButton = MessageDialogButton.None, List<MessageDialogButtonInfo> customButtons = null)
        {
            // Custom-icon variant: title and customSvgKey pass unchanged to ShowDialogCustom, and
            // with the default None preset only customButtons are shown.
            string dialogIdentifier = await windowViewModel.GetDialogHostIdentifier();
            object relust = await PrinoToMessageDialog.ShowDialogCustom(content, title, dialogIdentifier, countDownSecond, customSvgKey, presetButton, customButtons);
            windowViewModel.RemoveDialogHost(dialogIdentifier);
            // The caller receives the closing button's Result after RemoveDialogHost has run.
            return relust;
        }
        #endregion
        #endregion
    }
}
