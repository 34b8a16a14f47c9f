using System.Globalization;
using System.Windows.Controls;

namespace ZALVOTRA.Controls
{
    /// <summary>
    /// 手写板: an ink canvas whose strokes are read in the handwriting language set last.
    /// </summary>
    public class HandWriteCanvas : InkCanvas
    {
        /// <summary>
        /// The installed input language the strokes are recognized in.
        /// </summary>
        public CultureInfo RecognizerCulture { get; private set; }

        public void SwitchLanguage(CultureInfo culture)
        {
            RecognizerCulture = culture;
        }
    }
}
