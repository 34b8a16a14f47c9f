using System.Windows;

namespace ZALVOTRA.ScreenCheck.UI
{
    /// <summary>
    /// A test window covers the whole screen, without frame, above the other windows.
    /// </summary>
    public class WindowBase : Window
    {
        public WindowBase()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowState = WindowState.Maximized;
            Topmost = true;
        }
    }
}
