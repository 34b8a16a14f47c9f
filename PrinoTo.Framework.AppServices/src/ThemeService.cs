/*
 * Switches the Material Design palette between light and dark, then sends an empty-text message to
 * the startup screen so it picks up the theme.
 */
using PrinoTo.Configuration;
using MaterialDesignThemes.Wpf;

namespace PrinoTo.Framework.AppServices
{
    public class ThemeService
    {        
        /// <summary>
        /// 设置当前颜色模式
        /// </summary>
        /// <param name="isDark"></param>
        public static void SetColorTheme(bool isDark)
        {
            PaletteHelper paletteHelper = new PaletteHelper();
            paletteHelper.SetLightDark(isDark);
            // The message's IsDark is read from UserConfig.Instance.Theme, not from isDark, so the
            // config should already hold the new theme when this runs.
            StartupScreenService.SendShowMessage(string.Empty);
        }
    }
}
