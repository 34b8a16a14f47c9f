/*
 * Starts the updater by turning its startup arguments into one semicolon-separated key=value
 * string, or a built-in sample string when there are none. From that string it sets up logging,
 * paths, theme, language and shared resource dictionaries, then queues update work.
 * Application_Startup calls Initialize and then AnalysisArgs on the same string, and each parses
 * it separately with Helper.ParseKeyValuePairFromText. Shared state lives in
 * UpgradeFirmwareConfig.Instance: startup records whether arguments were given and Initialize sets
 * UpdateRootPath. AnalysisArgs sets DeployRootPath, adds an UpdateItem for the host program and
 * hands each channel entry to PressureModuleUpdater.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ZALVOTRA.Updater.Configuration;
using Obdalio.Log;

namespace ZALVOTRA.Updater
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string? args = string.Empty;
            if (e.Args != null && e.Args.Length >= 1)
            {
                // Any argument at all marks the run as started by the main program. The arguments
                // are joined with no separator, so the command line "A=1;" "B=2" becomes
                // "A=1;B=2".
                UpgradeFirmwareConfig.Instance.IsRunByMainProgram = true;
                for (int i = 0; i < e.Args.Length; i++)
                {
                    args += e.Args[i];
                }
            }
            else
            {
                UpgradeFirmwareConfig.Instance.IsRunByMainProgram = false;
                // With no arguments the fixed sample from SimulateArgs is used, so both later
                // steps get a non-empty string.
                args = SimulateArgs();
            }
            // Initialize runs first, so logging is configured and the dictionaries are merged
            // before AnalysisArgs logs and reads application resources.
            Initialize(args);
            AnalysisArgs(args);
        }

        private void WriteLogFile(string msg)
        {
            // Any failure while creating the folder or writing the file is swallowed by the empty
            // catch, so this never throws to its caller.
            try
            {
                // The file is named by the time of day down to milliseconds, with no extension.
                // For example, 14:03:07.125 gives Logs\140307125, and two calls in the same
                // millisecond open the same file.
                string dirFile = AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\" + DateTime.Now.ToString("HHmmssfff");
                // 檢查目錄是否存在otherwise create////////////////////////////////////////////
                if (!Directory.Exists(Path.GetDirectoryName(dirFile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(dirFile));
                // OpenOrCreate with no seek writes from the start of an existing file and
                // overwrites its first bytes.
                using (var stream = File.Open(dirFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    using (StreamWriter log = new StreamWriter(stream))
                    {
                        log.Write(msg);
                    }
                }
            }
            catch { }
        }

        private void Initialize(string arg)
        {
            // NLog is configured from nlog.config beside the executing assembly on a pool thread.
            // Its DynamicAddress variable is pointed at the logs folder under the base directory.
            Task.Run(() =>
            {
                LogHelper.CreateConfigFileLogger(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "nlog.config"));
                LogManager.Configuration.Variables["DynamicAddress"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            });
            // The startup thread blocks for one second, giving that task time to run before
            // LogHelper.Info is first called below. The task itself is never awaited.
            Thread.Sleep(1000);
            // Example: base directory C:\App\bin\ gives C:\App\bin\..\, whose FullName normalizes
            // to C:\App\, so UpdateRootPath becomes C:\App\assets.
            DirectoryInfo rootInfo = new DirectoryInfo($@"{ AppDomain.CurrentDomain.BaseDirectory}..\");
            UpgradeFirmwareConfig.Instance.UpdateRootPath = Path.Combine(rootInfo.FullName, "assets");
            var dic = Helper.ParseKeyValuePairFromText(arg, ';');
            // When parsing yields null or nothing, an error box is shown and theme, language and
            // default dictionaries are all skipped. AnalysisArgs still runs afterwards and shows
            // its own box.
            if (dic == null || dic.Count == 0)
            {
                MessageBox.Show("args parse error", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }
            LogHelper.Info("解析主题:" + arg);
            string? themeStr = string.Empty;
            if (dic.TryGetValue("Theme", out themeStr))
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not a ThemeType
                // member.
                ThemeType type = (ThemeType)Enum.Parse(typeof(ThemeType), themeStr);
                InitialAppTheme(type);
            }
            LogHelper.Info("解析语言");
            string? languageStr = string.Empty;
            // Without a Language key, no language, font or font-size dictionaries are merged.
            if (dic.TryGetValue("Language", out languageStr))
            {
                InitialAppLanguage(languageStr);
            }
            // Runs after the theme and language merges, so its dictionaries come last.
            InitializeResources();
        }

        /// <summary>
        /// Any theme other than Dark gets the Light dictionaries. Dictionaries merged later win on
        /// duplicate keys, so MaterialDesign entries override PrinoTo ones.
        /// </summary>
        private void InitialAppTheme(ThemeType themeType)
        {
            List<Uri> uris = new List<Uri>();
            if (themeType == ThemeType.Dark)
            {
                uris.Add(new Uri(@"pack://application:,,,/ElsaBex.Wpf;component/Themes/PrinoToDesignTheme.Dark.xaml"));
                uris.Add(new Uri(@"pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Dark.xaml"));
            }
            else
            {
                uris.Add(new Uri(@"pack://application:,,,/ElsaBex.Wpf;component/Themes/PrinoToDesignTheme.Light.xaml"));
                uris.Add(new Uri(@"pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Light.xaml"));
            }
            new PrinoTo.IconPacks.SvgIconHelper().SetLightDark(themeType == ThemeType.Dark);
            for (int i = 0; i < uris.Count; i++)
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary();

                resourceDictionary.Source = uris[i];

                Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }

        private void InitialAppLanguage(string language)
        {
            // Codes not in the switch keep the en-US.xaml and en defaults. fontLanguage selects
            // fonts/font.<code>.xaml and fonts/fontsize.<code>.xaml, so zh-TW uses the code tw
            // rather than zh.
            string file = "en-US.xaml";
            string fontLanguage = "en";
            switch (language)
            {
                case "zh-CN":
                    file = "zh-cn.xaml";
                    fontLanguage = "zh";
                    break;
                case "en-US":
                    file = "en-us.xaml";
                    fontLanguage = "en";
                    break;
                case "ja-JP":
                    file = "ja-JP.xaml";
                    fontLanguage = "ja";
                    break;
                case "zh-TW":
                    file = "zh-TW.xaml";
                    fontLanguage = "tw";
                    break;
            }
            string lanPath = @"pack://application:,,,/language/" + file;
            string fontPath = @"pack://application:,,,/fonts/font." + fontLanguage + ".xaml";
            string fontSizePath = "pack://application:,,,/fonts/fontsize." + fontLanguage + ".xaml";
            List<Uri> uris = new() { new Uri(lanPath), new Uri(fontPath), new Uri(fontSizePath) };
            // This is captured before the three adds, so it indexes the language dictionary, the
            // first one appended. For example, with two theme dictionaries already merged it is 2.
            int languageIndex = Resources.MergedDictionaries.Count;
            for (int i = 0; i < uris.Count; i++)
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary();

                resourceDictionary.Source = uris[i];

                Resources.MergedDictionaries.Add(resourceDictionary);
            }
            // Only the language dictionary is wrapped for LanguageHelper; the two font
            // dictionaries are just merged.
            LanguageHelper.SetLanguageResource(new LanguageResource(base.Resources.MergedDictionaries[languageIndex]));
        }

        private void InitializeResources()
        {
            // Called with this application before the default dictionaries are merged; its
            // returned value is discarded.
            _ = AppServices.ResizeService.Instance(this);
            // These are appended after any theme and language dictionaries, so their keys take
            // precedence on duplicates.
            List<Uri> uris = new List<Uri>
            {
                new Uri(@"pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Defaults.xaml", UriKind.Absolute),
                new Uri(@"pack://application:,,,/ElsaBex.Wpf;component/Themes/PrinoToDesignTheme.Defaults.xaml"),
                new Uri(@"pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/Generic.xaml", UriKind.Absolute),
                new Uri(@"pack://application:,,,/MaterialDesignColors;component/Themes/Recommended/Primary/MaterialDesignColor.LightBlue.xaml", UriKind.Absolute),
                new Uri(@"pack://application:,,,/MaterialDesignColors;component/Themes/Recommended/Accent/MaterialDesignColor.LightBlue.xaml", UriKind.Absolute)
            };
            for (int i = 0; i < uris.Count; i++)
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary
                {
                    Source = uris[i]
                };

                Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }

        /// <summary>
        /// Sample arguments used when no caller supplies any: deploy root, language, theme, host
        /// app version, and two channel entries (CH3 and CH1), each a braced FW, COM, SN list.
        /// </summary>
        private string SimulateArgs()
        {
            return "DeployRoot=C:\\ZALVOTRA\\; Language=zh-TW; Theme=Light; HostApp=ZALVOTRA V1.0.0.0;CH3={FW:DPS-EXV00.00.00.19,COM:COM9,SN:DPSE0230250008};CH1={FW:CDPV08.09,COM:COM11,SN:CDPR240030008}";
        }

        private void AnalysisArgs(string arg)
        {
            LogHelper.Info(arg);
            var dic = Helper.ParseKeyValuePairFromText(arg, ';');
            if (dic == null || dic.Count == 0)
            {
                MessageBox.Show("args parse error", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }
            LogHelper.Info("解析DeployRoot");
            string? deployRoot;
            // DeployRootPath keeps its previous value when the key is absent.
            if (dic.TryGetValue("DeployRoot", out deployRoot))
            {
                UpgradeFirmwareConfig.Instance.DeployRootPath = deployRoot;
            }
            LogHelper.Info("解析主程序版本");
            string hostVersion = string.Empty;
            string restartDevice = string.Empty;
            // Read from application resources. A missing MainProgram key makes the indexer return
            // null, and ToString then throws.
            string mainProgramName = Application.Current.Resources["MainProgram"].ToString();
            // TryGetValue sets the out value to null when the key is missing, so the host item
            // below is added only when HostApp was given. RestartDevice is read the same way.
            dic.TryGetValue("HostApp", out hostVersion);
            dic.TryGetValue("RestartDevice", out restartDevice);
            if (hostVersion != null)
            {
                ZALVOTRA.Updater.Update.IUpdater hostUpdater = new ZALVOTRA.Updater.Update.ProgramUpdater(UpgradeFirmwareConfig.Instance.DeployRootPath, UpgradeFirmwareConfig.Instance.UpdateHostPath);
                UpgradeFirmwareConfig.Instance.updateItems.Add(new Update.UpdateItem(mainProgramName, true, hostVersion ?? string.Empty, "ZALVOTRA V" + Helper.GetFileVersion(Path.Combine(UpgradeFirmwareConfig.Instance.UpdateHostPath, @"program\ZALVOTRA.exe")).Trim(), hostUpdater));
            }
            LogHelper.Info(" Create module upgrade!");
            // Keys CH1 to CH5 are tried in order. A key is used only if it parses as an
            // UpgradeChannelNumber and is present, so the sample string passes CH1 first, then
            // CH3.
            for (int i = 1; i <= 5; i++)
            {
                string chStr = $"CH{i}";
                UpgradeChannelNumber ch;
                string? value;
                if (Enum.TryParse(chStr, out ch))
                {
                    if (dic.TryGetValue(chStr, out value))
                    {
#pragma warning disable CS4014
                        // The returned task is not awaited, so the loop moves to the next channel
                        // without waiting for this one to finish.
                        ZALVOTRA.Updater.Update.PressureModuleUpdater.AnalysisVersion(value, ch);
#pragma warning restore CS4014
                    }
                }
            }
        }
    }
}
