using MaterialDesignThemes.Wpf;

namespace PrinoTo.Configuration
{
    public static class PaletteHelperExtensions
    {
        /// <summary>
        /// Switches the application's base theme to dark or light.
        /// </summary>
        public static void SetLightDark(this PaletteHelper paletteHelper, bool isDark)
        {
            ITheme theme = paletteHelper.GetTheme();
            theme.SetBaseTheme(isDark ? Theme.Dark : Theme.Light);
            paletteHelper.SetTheme(theme);
        }
    }
}
