using System.Windows;
using System.Windows.Markup;
using PrinoTo.Configuration;
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.Helper
{
    /// <summary>
    /// The UI language: which dictionary (xx.xaml) and culture belong to a language code, the texts
    /// of the current one, and switching to another.
    /// </summary>
    public static class LanguageHelper
    {
        private const string DefaultLanguageName = "default.xaml";

        private static LanguageResource _languageResource;

        /// <summary>
        /// Raised on the UI thread after the language dictionary was switched.
        /// </summary>
        public static event Action LanguageChange;

        /// <summary>
        /// Texts of the language in use.
        /// </summary>
        public static LanguageResource LanguageResource
        {
            get { return _languageResource ?? GetCurrentLanguageResource(Entity.Language); }
        }

        /// <summary>
        /// A language configured in SystemConfig and listed by the service has its own dictionary
        /// "code.xaml"; any other gets the default one.
        /// </summary>
        public static string GetCurrentLanguageName(string language)
        {
            var culture = SystemConfig.Instance.Cultures.FirstOrDefault(o => o.SystemCode == language && Entity.Languages.Contains(o.SystemCode));
            return culture != null ? language + ".xaml" : DefaultLanguageName;
        }

        /// <summary>
        /// The culture configured for the language, or else the default culture's (the first one
        /// when that is not configured either).
        /// </summary>
        public static ExCultureInfo GetCurrentCultureInfo(string language)
        {
            var cultures = SystemConfig.Instance.Cultures;
            return cultures.FirstOrDefault(o => o.SystemCode == language)
                ?? cultures.FirstOrDefault(o => o.SystemCode == SystemConfig.Instance.DefaultCulture)
                ?? cultures.FirstOrDefault();
        }

        /// <summary>
        /// Texts of the language's dictionary among the application's merged dictionaries; they
        /// become the current texts.
        /// </summary>
        public static LanguageResource GetCurrentLanguageResource(string language)
        {
            _languageResource = new LanguageResource(FindDictionary(GetCurrentLanguageName(language)));
            return _languageResource;
        }

        /// <summary>
        /// Replaces the previous language's dictionary with the new one's and tells the screens.
        /// A file under resources/languages takes the place of the dictionary built into
        /// PrinoTo.Localization, as at start-up.
        /// </summary>
        public static void SystemLanguageChange(string previous, string current)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dictionaries = Application.Current.Resources.MergedDictionaries;
                var old = FindDictionary(GetCurrentLanguageName(previous));
                string languageName = GetCurrentLanguageName(current);
                string languageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\resources/languages", languageName);
                ResourceDictionary dictionary;
                if (File.Exists(languageFile))
                {
                    using (FileStream fs = new FileStream(languageFile, FileMode.Open, FileAccess.Read))
                    {
                        dictionary = (ResourceDictionary)XamlReader.Load(fs);
                        dictionary.Source = new Uri(languageFile);
                    }
                }
                else
                {
                    dictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/PrinoTo.Localization;component/Language/" + languageName) };
                }
                if (old != null)
                {
                    dictionaries.Remove(old);
                }
                dictionaries.Add(dictionary);
                GetCurrentLanguageResource(current);
                LanguageChange?.Invoke();
            });
        }

        private static ResourceDictionary FindDictionary(string languageName)
        {
            return Application.Current?.Resources.MergedDictionaries
                .LastOrDefault(x => x.Source != null && x.Source.OriginalString.EndsWith(languageName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
