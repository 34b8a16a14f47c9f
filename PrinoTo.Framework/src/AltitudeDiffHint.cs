using System.Windows;
using System.Windows.Controls;

namespace PrinoTo.Framework
{
    /// <summary>
    /// Explains the altitude difference (height correction) input of the keyboard: the localized
    /// "AltitudeDiffHint" text with an OK button.
    /// </summary>
    public class AltitudeDiffHint : SettingWindow
    {
        public AltitudeDiffHint()
        {
            LanguageRes rd = GetLanguageHelper.GetCurrentLanguageResource();
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = rd["OK"], Margin = new Thickness(16), MinHeight = 48 };
            ok.Click += (s, e) => DialogResult = true;
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = rd["AltitudeDiffHint"], TextWrapping = TextWrapping.Wrap, FontSize = 20, Margin = new Thickness(16) });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
