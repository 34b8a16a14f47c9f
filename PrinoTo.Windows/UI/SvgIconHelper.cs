using System.Windows;
using System.Windows.Media;

namespace PrinoTo.IconPacks
{
    /// <summary>
    /// The vector icons (DrawingImage resources, e.g. "indication_error_iconDrawingImage") of the
    /// application's theme dictionaries, in the light or dark set the theme uses.
    /// </summary>
    public class SvgIconHelper
    {
        public static bool IsDark { get; private set; }

        public void SetLightDark(bool isDark)
        {
            IsDark = isDark;
        }

        /// <summary>
        /// The icon stored under the key in the application resources, or null when there is none.
        /// </summary>
        public static ImageSource GetSVGSourceByKey(string key)
        {
            return Application.Current?.TryFindResource(key) as ImageSource;
        }
    }
}
