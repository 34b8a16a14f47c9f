using System.Windows;
using System.Windows.Input;

namespace PrinoTo.Framework
{
    /// <summary>
    /// Settings and input dialogs, styled by the "SettingWindow" resource; its title bar can show a
    /// hint button (IsShowHint) that runs ShowHintCommand.
    /// </summary>
    public class SettingWindow : ToolWindow
    {
        public static readonly DependencyProperty IsShowHintProperty =
            DependencyProperty.Register(nameof(IsShowHint), typeof(bool), typeof(SettingWindow), new PropertyMetadata(false));

        public bool IsShowHint
        {
            get { return (bool)GetValue(IsShowHintProperty); }
            set { SetValue(IsShowHintProperty, value); }
        }

        public static readonly DependencyProperty ShowHintCommandProperty =
            DependencyProperty.Register(nameof(ShowHintCommand), typeof(ICommand), typeof(SettingWindow), new PropertyMetadata(null));

        public ICommand ShowHintCommand
        {
            get { return (ICommand)GetValue(ShowHintCommandProperty); }
            set { SetValue(ShowHintCommandProperty, value); }
        }

        protected override string WindowStyleResourcesKey { get { return "SettingWindow"; } }
    }
}
