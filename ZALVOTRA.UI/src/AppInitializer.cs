/*
 * Brings the WPF host up in a fixed order. Logging is set up on a background task while the
 * calling thread polls the Nng client once a second until it is both initialized and system-ready.
 * Then the default culture is set, an Application with explicit shutdown is created, and its
 * theme, style, language and font dictionaries are merged. SettingsInitialize comes after that,
 * and only on the target host it loads tone flags, may show a modal charge dialog and wires
 * power-off handling and a 500 ms power-state loop. The power-off paths share the static
 * shutDownDialog, isShutdownWindowStarted and _shutdownProcess fields, and clear the dialog and
 * flags two seconds after a dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PrinoTo.Configuration;
using PrinoTo.Core.Services;
using PrinoTo.Framework;
using PrinoTo.Framework.AppServices;
using PrinoTo.IconPacks;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.ViewModels;
using ZALVOTRA.Views;
using ZALVOTRA.Views.Dialog;
using NngClient = Nng.NngClient;
using static NngInteractiveFramework.NngModelDefine;
using System.Reflection.Emit;
using System.Windows.Markup;
using Selbera.Log;

namespace ZALVOTRA
{
    public class AppInitializer
    {
        public static bool IsClosingApplication;
        private static Process _shutdownProcess;
        static bool isShutdownWindowStarted;
        static ShutDownDialog shutDownDialog;

        private bool shutingDown = false;

        public AppInitializer()
        {
        }

        public Application Initialize()
        {
            // Not awaited, so logging setup overlaps the Nng wait loop below. DynamicAddress is
            // set only after the config-file logger has been created on this same task. The config
            // file is read from the folder of the executing assembly.
            _ = Task.Run(() =>
            {
                Selbera.Log.LogHelper.CreateConfigFileLogger(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Selbera.Log.config"));
                Selbera.Log.LogManager.Configuration.Variables["DynamicAddress"] = GetLogPath();
            });

            // No timeout: InitNng is retried only while IsInitialize is false. The loop exits once
            // the client is initialized and GetSystemInitialization returns true, and it checks
            // again every second until then.
            while (true)
            {
                if (!NngClient.Entity.IsInitialize)
                {
                    NngClient.Entity.InitNng();
                }

                if (NngClient.Entity.IsInitialize && NngClient.Entity.GetSystemInitialization())
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            LocalizationService.SetDefaultCulture();
            Application app = AppInit();
            // Must follow AppInit, because InitialAppStyleResources reads Application.Current,
            // which exists only once the Application has been constructed.
            InitialAppStyleResources();  //wpf控件style初始化
            return app;
        }
        /// <summary>
        /// Chooses the log root by a marker file. If TestLogs.txt exists one folder above the base
        /// directory, that parent folder is used; otherwise the folder three levels up is used.
        /// Path.Combine does not normalize, so both results keep their relative ..\ segments.
        /// </summary>
        private string GetLogPath()
        {
            var path = string.Empty;
            string mainTestLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\", "TestLogs.txt");
            if (File.Exists(mainTestLogPath))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\");
            }
            else
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\");
            }

            return path;
        }
        public void SettingsInitialize()
        {
            try
            {
                InitSystemSettings();

                // The charge check and power handling are set up only on the target host; other
                // hosts get just the tone settings from InitSystemSettings.
                if (SystemConfig.TargetHost == TargetHost.Target)
                {
                    // IsInChargePage is true only while CheckChargeStatus runs. That call can
                    // block on a modal charge dialog, and the flag is reset once it returns.
                    UserConfig.Instance.IsInChargePage = true;
                    // init network
                    SystemStatusManager.Instance.EthernetNetworkAvailable += OnEthernetNetworkAvailable;

                    CheckChargeStatus();
                    UserConfig.Instance.IsInChargePage = false;

                    // Removing the handler before adding it keeps a single OnPowerOff subscription
                    // even if SettingsInitialize runs more than once.
                    Entity.PowerOff -= OnPowerOff;
                    Entity.PowerOff += OnPowerOff;
                    LowPowerMonitor();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }
        /// <summary>
        /// Polls power state every 500 ms on a background task that never ends. awaitViewModel
        /// doubles as the state: non-null means the await window is showing, so the window opens
        /// once on entering backlight-off and closes once on leaving it. The branches are
        /// exclusive, so the auto power-off check runs only on passes where neither transition
        /// applies. A null shutDownDialog is required, which stops repeat OnPowerOff calls while a
        /// dialog is up.
        /// </summary>
        private void LowPowerMonitor()
        {
            Task.Run(() =>
            {
                AwaitViewModel awaitViewModel = null;
                while (true)
                {
                    if (Entity.NngPowerEntity.IsInBacklightOffState && awaitViewModel == null)
                    {
                        awaitViewModel = new AwaitViewModel();
                        // The window must be created on the UI thread, so the pool thread uses
                        // Invoke, which blocks until the window has been shown.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var vs = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                            vs.Show("AwaitWindow", awaitViewModel);
                        });
                    }
                    else if (!Entity.NngPowerEntity.IsInBacklightOffState && awaitViewModel != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            awaitViewModel.RaiseCloseRequest(true);
                            // Cleared inside the blocking Invoke, so the next pass of the loop
                            // already sees null.
                            awaitViewModel = null;
                        });
                    }
                    else if (Entity.NngPowerEntity.IsInAutoPowerOffState && shutDownDialog == null)
                    {
                        OnPowerOff();
                    }
                    Thread.Sleep(500);
                }
            });
        }
        internal void CheckChargeStatus()
        {
            // The charge dialog is shown modally only when the adapter is online, the supply is
            // not battery and a battery is present.
            if (Entity.NngDIOEntity.IsAdapterOnline && !Entity.NngDIOEntity.IsBatteryPowerSupply && Entity.NngBatteryEntity.IsOnline)
            {
                ChargeStartUp chargeStartUp = new ChargeStartUp();
                var result = chargeStartUp.ShowDialog();
            }

        }

        /// <summary>
        /// Copies the tone flags from the system-info entity into UserConfig, then into
        /// SoundHelper. The SoundHelper step reads UserConfig, so it must come second.
        /// </summary>
        internal void InitSystemSettings()
        {

            //init setting from digio
            UserConfig.Instance.IsEnableButtonTone = Entity.NngSystemInfoEntity.EnableTouchTone;
            UserConfig.Instance.IsEnablePromptTone = Entity.NngSystemInfoEntity.EnablePromptTone;
            UserConfig.Instance.IsEnableOverRangeAlarmTone = Entity.NngSystemInfoEntity.EnableOverRangeAlarmTone;

            SoundHelper.IsEnablePromptTone = UserConfig.Instance.IsEnablePromptTone;
            SoundHelper.IsEnableKeyTone = UserConfig.Instance.IsEnableButtonTone;
        }





        void OnEthernetNetworkAvailable(object sender, EventArgs e)
        {
        }



        private Application AppInit()
        {
            Application app = new Application();

            // With OnExplicitShutdown, closing the charge dialog or the main window does not end
            // the application; it ends only on an explicit Shutdown call.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            return app;
        }

        #region for test
        /// <summary>
        /// Sets isShutdownWindowStarted at once, then does the rest on a pool task. If a
        /// _shutdownProcess is already held, Start is called on it again. Otherwise the UI thread
        /// decides whether to run StartShutdownProcess: always when isTip is false, and only after
        /// a confirmed dialog when isTip is true.
        /// </summary>
        public static void VirtualShutdown(bool isTip)
        {
            isShutdownWindowStarted = true;
            Task.Run(() =>
            {
                try
                {
                    if (_shutdownProcess == null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Defaulting to true makes the no-prompt path start the tool directly.
                            bool? result = true;

                            if (isTip)
                            {
                                LanguageResource lanRes = LanguageHelper.LanguageResource;
                                shutDownDialog = new ShutDownDialog(lanRes["Tip"].ToString(), lanRes["ShutDownPrompt"].ToString(),
                                                                    lanRes["ShutDowmMessageFormer"].ToString(),
                                                                    lanRes["ShutDowmMessageLatter"].ToString());
                                shutDownDialog.isShutDownWhenClosed = false;
                                result = shutDownDialog.ShowDialog();
                            }
                            if (result.HasValue && result.Value == true)
                            {
                                StartShutdownProcess();
                            }
                        });
                    }
                    else
                    {
                        _shutdownProcess.Start();
                    }
                }
                catch (Exception ex)
                {
                    // Cleared right away on failure; the delayed reset below still runs
                    // afterwards.
                    isShutdownWindowStarted = false;
                    LogHelper.Exception(ex);
                }
                // Reached whether or not the start succeeded, because the catch above takes any
                // exception. Clearing the dialog and the flag two seconds later is what lets a
                // later power-off prompt appear.
                Task.Run(() =>
                {
                    Thread.Sleep(2000);
                    shutDownDialog = null;
                    isShutdownWindowStarted = false;
                });
            });
        }

        /// <summary>
        /// First looks up a running ShutdownTool process by name. If the tool's executable exists,
        /// that reference is replaced by a new hidden process with redirected output, whose
        /// arguments are "shutdown;" followed by Entity.Language. If the file is missing,
        /// _shutdownProcess keeps the running process found, or null. That value decides which
        /// branch VirtualShutdown takes the next time.
        /// </summary>
        public static void StartShutdownProcess()
        {
            // The tool lives under tools/ZALVOTRA.ShutdownTool, three folders above
            // ConfigDefine.CurrentPath.
            string FilePath = System.IO.Path.Combine(ConfigDefine.CurrentPath, "../../../tools");

            var shutdownLocation = Path.Combine(FilePath, "ZALVOTRA.ShutdownTool/ZALVOTRA.ShutdownTool.exe");

            _shutdownProcess = Process.GetProcesses().FirstOrDefault(p => p.ProcessName == "ZALVOTRA.ShutdownTool");
            if (File.Exists(shutdownLocation))
            {
                _shutdownProcess = new Process();
                _shutdownProcess.StartInfo.UseShellExecute = false;
                _shutdownProcess.StartInfo.Arguments = "shutdown;" + Entity.Language;
                _shutdownProcess.StartInfo.FileName = shutdownLocation;
                _shutdownProcess.StartInfo.CreateNoWindow = true;
                _shutdownProcess.StartInfo.RedirectStandardOutput = true;
                var result = _shutdownProcess.Start();
                _shutdownProcess.EnableRaisingEvents = true;
            }
        }


        /// <summary>
        /// Has two paths. With the battery offline, it hands off to VirtualShutdown with a prompt
        /// unless a shutdown window has already been started. With the battery online, it shows its
        /// own ShutDownDialog, guarded by the instance flag shutingDown. In both paths the guard is
        /// cleared two seconds after the dialog work ends.
        /// </summary>
        void OnPowerOff()
        {
            if (Entity.NngBatteryEntity.IsOnline == false)
            {
                if (!isShutdownWindowStarted)
                {
                    VirtualShutdown(true);
                }
            }
            else if (Application.Current != null && !shutingDown)
            {
                shutingDown = true;
                // Task.Run lets the caller return at once, while the pool thread blocks in Invoke
                // until the modal dialog closes.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        LanguageResource lanRes = LanguageHelper.LanguageResource;
                        shutDownDialog = new ShutDownDialog(lanRes["Tip"].ToString(), lanRes["ShutDownPrompt"].ToString(),
                                                            lanRes["ShutDowmMessageFormer"].ToString(),
                                                            lanRes["ShutDowmMessageLatter"].ToString());
                        var result = shutDownDialog.ShowDialog();

                        Task.Run(() =>
                        {
                            Thread.Sleep(2000);
                            shutDownDialog = null;
                            shutingDown = false;
                        });

                    }));
                });
            }
        }
        #endregion

        #region Style UI
        /// <summary>
        /// Clears every merged dictionary, so it must run before any other dictionary is added;
        /// InitialAppStyleResources calls it first. It picks the dark or light pair of theme
        /// dictionaries from UserConfig.Theme, sets SvgIconHelper to the same mode, and merges the
        /// pair in list order.
        /// </summary>
        static void InitialAppThemeResources(Application app)
        {
            app.Resources.MergedDictionaries.Clear();
            var tempMergedDictionaries = new List<Uri>();

            if (UserConfig.Instance.Theme == ThemeType.Dark)
            {
                tempMergedDictionaries.Add(new Uri("pack://application:,,,/ElsaBex.Wpf;component/Themes/PrinoToDesignTheme.Dark.xaml"));
                tempMergedDictionaries.Add(new Uri("pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Dark.xaml"));
            }
            else
            {
                tempMergedDictionaries.Add(new Uri("pack://application:,,,/ElsaBex.Wpf;component/Themes/PrinoToDesignTheme.Light.xaml"));
                tempMergedDictionaries.Add(new Uri("pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Light.xaml"));
            }

            SvgIconHelper iconHelper = new SvgIconHelper();

            iconHelper.SetLightDark(UserConfig.Instance.Theme == ThemeType.Dark ? true : false);

            for (int i = 0; i < tempMergedDictionaries.Count; i++)
            {
                ResourceDictionary tempResourceDictionary = new ResourceDictionary();
                tempResourceDictionary.Source = tempMergedDictionaries[i];
                app.Resources.MergedDictionaries.Add(tempResourceDictionary);
            }
        }
        /// <summary>
        /// Merges dictionaries after the theme pair in a fixed order: library defaults and colors,
        /// then window and control styles, then the language, font and font-size dictionaries for
        /// Entity.Language. WPF resolves duplicate keys from the last merged dictionary first, so
        /// the localization dictionaries added at the end win over the earlier ones.
        /// </summary>
        static void InitialAppStyleResources()
        {
            Application app = Application.Current;

            InitialAppThemeResources(app);  //color theme

            //add windows resize service
            ResizeService.Instance(app);

            List<Uri> tempMergedDictionaries = new List<Uri>()
            {
                new Uri("pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Defaults.xaml"),
                new Uri("pack://application:,,,/ElsaBex.Wpf;component/Themes/PrinoToDesignTheme.Defaults.xaml"),
                new Uri("pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/Generic.xaml"),
                new Uri("pack://application:,,,/MaterialDesignColors;component/Themes/Recommended/Primary/MaterialDesignColor.LightBlue.xaml"),
                new Uri("pack://application:,,,/MaterialDesignColors;component/Themes/Recommended/Accent/MaterialDesignColor.LightBlue.xaml"),
                new Uri("pack://application:,,,/PrinoTo.Framework;component/Resources/WindowStyle.xaml"),
                new Uri("pack://application:,,,/PrinoTo.UI.Common;component/Resources/ControlStyle.xaml"),
                new Uri("pack://application:,,,/ZALVOTRA.UI;component/Controls/Pagination/Themes/Generic.xaml"),

            };
            for (int i = 0; i < tempMergedDictionaries.Count; i++)
            {
                ResourceDictionary tempResourceDictionary = new ResourceDictionary();
                tempResourceDictionary.Source = tempMergedDictionaries[i];
                app.Resources.MergedDictionaries.Add(tempResourceDictionary);
            }
            string languageName = LanguageHelper.GetCurrentLanguageName(Entity.Language);
            ExCultureInfo currentCultureInfo = LanguageHelper.GetCurrentCultureInfo(Entity.Language);

            // For language, font and font size, a file under resources three folders up replaces
            // the dictionary embedded in PrinoTo.Localization. The embedded one is used only when
            // that file is missing.
            string LanguageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\resources/languages", languageName);
            // Font code and font size share the fonts folder, so each file name is simply the
            // value with .xaml added.
            string FontFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\resources/fonts", currentCultureInfo.FontCode + ".xaml");
            string FontSizeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\resources/fonts", currentCultureInfo.FontSize + ".xaml");

            if (!File.Exists(LanguageFile))
            {
                ResourceDictionary tempResourceDictionary = new ResourceDictionary();
                tempResourceDictionary.Source = new Uri("pack://application:,,,/PrinoTo.Localization;component/Language/" + languageName);
                app.Resources.MergedDictionaries.Add(tempResourceDictionary);
            }
            else
            {
                using (FileStream fs = new FileStream(LanguageFile, FileMode.Open, FileAccess.Read))
                {
                    // The file is parsed with XamlReader, and Source is set to its file URI before
                    // the dictionary is added; the stream is closed once the add finishes.
                    ResourceDictionary tempResourceDictionary = XamlReader.Load(fs) as ResourceDictionary;
                    tempResourceDictionary.Source = new Uri(LanguageFile);
                    app.Resources.MergedDictionaries.Add(tempResourceDictionary);
                }
            }
            if (!File.Exists(FontFile))
            {
                ResourceDictionary tempResourceDictionary = new ResourceDictionary();
                tempResourceDictionary.Source = new Uri("pack://application:,,,/PrinoTo.Localization;component/Font/" + currentCultureInfo.FontCode + ".xaml");
                app.Resources.MergedDictionaries.Add(tempResourceDictionary);
            }
            else
            {
                using (FileStream fs = new FileStream(FontFile, FileMode.Open, FileAccess.Read))
                {
                    ResourceDictionary tempResourceDictionary = XamlReader.Load(fs) as ResourceDictionary;
                    tempResourceDictionary.Source = new Uri(FontFile);
                    app.Resources.MergedDictionaries.Add(tempResourceDictionary);
                }
            }
            if (!File.Exists(FontSizeFile))
            {
                ResourceDictionary tempResourceDictionary = new ResourceDictionary();
                tempResourceDictionary.Source = new Uri("pack://application:,,,/PrinoTo.Localization;component/FontSize/" + currentCultureInfo.FontSize + ".xaml");
                app.Resources.MergedDictionaries.Add(tempResourceDictionary);
            }
            else
            {
                using (FileStream fs = new FileStream(FontSizeFile, FileMode.Open, FileAccess.Read))
                {
                    ResourceDictionary tempResourceDictionary = XamlReader.Load(fs) as ResourceDictionary;
                    tempResourceDictionary.Source = new Uri(FontSizeFile);
                    app.Resources.MergedDictionaries.Add(tempResourceDictionary);
                }
            }

            LanguageResource lanRes = LanguageHelper.GetCurrentLanguageResource(Entity.Language);

        }
        #endregion 

        /// <summary>
        /// Compares dotted numeric versions part by part. Only the text after the first 'V' in
        /// currentVersion is used, and differing part counts return false. Example: minimum "1.2.0"
        /// against "V1.3.0" compares 1,3,0 with 1,2,0 and returns true, while "V1.1.5" fails at the
        /// second part. A higher earlier part does not end the loop: "V2.0.0" against "1.5.0"
        /// returns false because 0 is below 5.
        /// </summary>
        bool CheckVersion(string miniVersion, string currentVersion)
        {
            var minis = miniVersion.Split('.').ToList();
            currentVersion = currentVersion.Split('V')[1];
            var currents = currentVersion.Split('.').ToList();

            if (minis.Count != currents.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < minis.Count; i++)
                {
                    if (Convert.ToInt32(currents[i]) < Convert.ToInt32(minis[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

        }
    }


}
