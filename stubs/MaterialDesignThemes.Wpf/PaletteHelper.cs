// Stand-in for MaterialDesignThemes.Wpf.PaletteHelper/ITheme/Theme (MaterialDesignThemes package, not
// served here): keeps the light or dark base theme and swaps the paper and body brushes it sets.
using System.Windows;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public interface IBaseTheme
    {
        Color MaterialDesignPaper { get; }
        Color MaterialDesignBody { get; }
    }

    public interface ITheme
    {
        Color Paper { get; set; }
        Color Body { get; set; }
    }

    public class Theme : ITheme
    {
        public static IBaseTheme Light { get; } = new BaseTheme(Color.FromRgb(0xFA, 0xFA, 0xFA), Color.FromArgb(0xDD, 0, 0, 0));
        public static IBaseTheme Dark { get; } = new BaseTheme(Color.FromRgb(0x30, 0x30, 0x30), Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF));
        public Color Paper { get; set; }
        public Color Body { get; set; }

        private class BaseTheme : IBaseTheme
        {
            public BaseTheme(Color paper, Color body) { MaterialDesignPaper = paper; MaterialDesignBody = body; }
            public Color MaterialDesignPaper { get; }
            public Color MaterialDesignBody { get; }
        }
    }

    public static class ThemeExtensions
    {
        public static void SetBaseTheme(this ITheme theme, IBaseTheme baseTheme)
        {
            theme.Paper = baseTheme.MaterialDesignPaper;
            theme.Body = baseTheme.MaterialDesignBody;
        }
    }

    public class PaletteHelper
    {
        private static readonly Theme Current = new Theme();

        public virtual ITheme GetTheme() => new Theme { Paper = Current.Paper, Body = Current.Body };

        /// <summary>
        /// Only the paper and body brushes are written, under the MaterialDesignPaper and
        /// MaterialDesignBody keys; the package's SetTheme also sets the primary, secondary and
        /// other theme brushes.
        /// </summary>
        public virtual void SetTheme(ITheme theme)
        {
            Current.Paper = theme.Paper;
            Current.Body = theme.Body;
            var resources = Application.Current?.Resources;
            if (resources == null)
                return;
            resources["MaterialDesignPaper"] = new SolidColorBrush(theme.Paper);
            resources["MaterialDesignBody"] = new SolidColorBrush(theme.Body);
        }
    }
}
