/*
 * When the application starts, this hides the mouse cursor and then calls
 * StartupManager.LoadStartup.
 */
using System.Windows;

namespace ZALVOTRA
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Obdalio.OS.Native.NativeMethods.ShowCursor(false);
            // Runs after the cursor is hidden, so no pointer shows during startup loading.
            StartupManager.LoadStartup();
        }

    }
}
