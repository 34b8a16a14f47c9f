/*
 * Runs the tool as a single instance and acts on a command-line argument of the form
 * command;language, for example shutdown;zh-cn. The language part selects a merged resource
 * dictionary. The shutdown command closes the loading window, lets Prism build the shell window,
 * waits two seconds and then starts the platform hardware services. With no arguments, or with any
 * other command, startup returns without calling base.OnStartup.
 */
using Prism.Ioc;
using Prism.Unity;
using ZALVOTRA.ShutdownTool;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Obdalio.OS;
using Obdalio.OS.Native;
using Obdalio.OS.Native.Structures;
using Obdalio.Platform;

namespace ZALVOTRA.ShutdownTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Held in a static field so the owned mutex stays referenced while the process runs.
        /// </summary>
        static Mutex mutex;
        protected override void OnStartup(StartupEventArgs e)
        {

            //防止程序运行两次
            string runningFlagName = System.AppDomain.CurrentDomain.FriendlyName;
            bool create;
            // The mutex is named after the executable, so a second copy started while this one
            // runs finds it already owned and shuts itself down.
            mutex = new System.Threading.Mutex(true, runningFlagName, out create);
            if (!create)
            {
                Application.Current.Shutdown();
                return;
            }
            if (e.Args != null && e.Args.Length > 0)
            {
                var argList = e.Args[0].Split(';');
                // A lone part such as shutdown, with no language, ends the process here.
                if (argList.Length < 2)
                {
                    Application.Current.Shutdown();
                    Environment.Exit(0);
                }

                // Must run before the resource lookups below, which read keys from the dictionary
                // it merges.
                SetLanguage(argList[1]);
                if (argList[0].ToLower().Equals("shutdown"))
                {
                    var Tip = Application.Current.Resources["Tip"].ToString();
                    var ShutdownConfirm = Application.Current.Resources["ShutdownConfirm"].ToString();

                    try
                    {
                        // KillLoadingProgram returns false when the window is missing or the
                        // message is not answered with zero. In that case the exit notification is
                        // tried instead.
                        if (!ShutdownToolHelper.KillLoadingProgram())
                        {
                            ShutdownToolHelper.KillLoadingProgramWithNotify();
                        }
                        base.OnStartup(e);
                        

                    }
                    catch (Exception ex)
                    { 
                    }
                    Thread.Sleep(2000);

                    PlatformService.AaeonInstance.Initialize();
                }
            }



        }

        /// <summary>
        /// Matches zh-cn without regard to case. Any other value, for example de-DE, falls back to
        /// en-US.xaml.
        /// </summary>
        private void SetLanguage(string langgue)
        {
            string newLanguage = "en-US.xaml"; ;
            if (langgue.ToLower().Equals("zh-cn"))
            {
                newLanguage = "zh-CN.xaml";
            }

            string uriStr = "pack://application:,,,/language/" + newLanguage;
            this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(uriStr) });

        }

        /// <summary>
        /// Prism's startup asks for the main window here, and the Unity container builds
        /// MainWindow.
        /// </summary>
        protected override Window CreateShell()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}
