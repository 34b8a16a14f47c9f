using System.Windows;
using System.Windows.Interop;

namespace PrinoTo.Framework
{
    /// <summary>
    /// Base of the product's windows: takes its style from the application resources under
    /// WindowStyleResourcesKey, and tells the screensaver whether it is shown modally and allows it.
    /// </summary>
    public class WindowBase : Window
    {
        public WindowBase()
        {
            if (!string.IsNullOrEmpty(WindowStyleResourcesKey))
                SetResourceReference(StyleProperty, WindowStyleResourcesKey);
        }

        /// <summary>
        /// Resource key of the window style; none by default.
        /// </summary>
        protected virtual string WindowStyleResourcesKey { get { return null; } }

        /// <summary>
        /// True while this window is the active one and a modal dialog loop runs (it is shown with
        /// ShowDialog).
        /// </summary>
        public bool IsModalActive => IsActive && ComponentDispatcher.IsThreadModal;

        /// <summary>
        /// Whether the screensaver may start while this window is shown modally.
        /// </summary>
        public bool SupportScreenSaver { get; set; } = true;
    }
}
