using System.Globalization;
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.Helper
{
    public static class LocalizationService
    {
        /// <summary>
        /// Formats and texts of every thread follow the culture of the UI language the service
        /// reports (its SystemCode, e.g. "zh-CN").
        /// </summary>
        public static void SetDefaultCulture()
        {
            var culture = LanguageHelper.GetCurrentCultureInfo(Entity.Language);
            if (culture == null)
            {
                return;
            }
            var cultureInfo = new CultureInfo(culture.SystemCode);
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }
    }
}
