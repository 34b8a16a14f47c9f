/*
 * Entry point. A named mutex on the application's friendly name lets only the first instance run;
 * any later instance returns at once. Initialize blocks until the Nng client is ready and creates
 * the Application. Global exception handlers then attach, settings and power monitoring start, and
 * an exit watcher is armed before the main window runs modally. Only the instance that created the
 * mutex releases it, and finally always closes it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selbera.Log;
using ZALVOTRA.UI.Extensions;
using PrinoTo.Windows.Mvvm;
using PrinoTo.Core.Services;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Core.Helpers;
using ZALVOTRA.UI.Helper;
using System.Threading;
using Obdalio.OS;

namespace ZALVOTRA
{
    class Program
    {
        static AppInitializer appInitializer = new AppInitializer();
        static Mutex mutex = null;

        [STAThread]
        static void Main(params string[] args)
        {
            var applicationName = AppDomain.CurrentDomain.FriendlyName;
            bool createdNew = false;
            try
            {
                mutex = new Mutex(true, applicationName, out createdNew);

                if (!createdNew)
                    return;

                Application theApp = appInitializer.Initialize();
                IUIVisualizer vs = PrinoTo.Core.Services.ServiceLocator.Instance.Resolve<IUIVisualizer>();
                Current_Startup(theApp, null);
                appInitializer.SettingsInitialize();
                // The callback ends the process with Environment.Exit(0) and never returns to the
                // dialog call below.
                new ApplicationExitWatcher("UI").Start(ExitApplication);

                var mvm = new MainViewModel();
                // Blocks until the main window closes. Because of explicit shutdown mode, Main
                // then leaves through finally.
                var result = vs.ShowDialog("MainWindow", mvm);
                if (result != null && result == true)
                {
                }
            }
            finally
            {
                if (createdNew)
                {
                    mutex?.ReleaseMutex();
                }
                mutex?.Close();
                mutex = null;
            }
        }

        private static void Current_Startup(object sender, StartupEventArgs e)
        {
            // These handlers attach once the Application created by Initialize
            // exists.
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogHelper.Fatal((Exception)e.ExceptionObject);
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            LogHelper.Fatal(e.Exception.ToString());
        }

        private static void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.Fatal(e.Exception);
            // Marking the exception handled keeps the dispatcher running after the fatal log
            // instead of ending the application.
            e.Handled = true;
        }

        private static void ExitApplication()
        {
            Environment.Exit(0);
        }
    }

}
