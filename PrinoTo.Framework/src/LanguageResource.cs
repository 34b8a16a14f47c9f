/*
 * Finds the merged WPF resource dictionary for the active language and wraps it so that localized
 * strings can be looked up by key. The language in Entity.Language is used only if SystemConfig
 * lists a culture with that SystemCode that also appears in Entity.Languages. Otherwise the
 * dictionary named default.xaml is chosen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Text.RegularExpressions;
using static NngInteractiveFramework.NngModelDefine;
using PrinoTo.Configuration;

namespace PrinoTo.Framework
{
    public static class GetLanguageHelper
    {
        //取得當前語系資源
        public static LanguageRes GetCurrentLanguageResource()
        {
            string cultureName = Entity.Language;

            //預設英語語系
            string languageName = "default.xaml";

            ExCultureInfo cul = PrinoTo.Configuration.SystemConfig.Instance.Cultures.FirstOrDefault(o => Entity.Languages.Contains(o.SystemCode)
                        && o.SystemCode == cultureName);

            if (cul != null)
            {
                languageName = cultureName + ".xaml";
            }

            // The file name is used as a regular expression against each dictionary's source, so
            // its '.' matches any character. More than one match makes SingleOrDefault throw, and
            // no match yields null, which LanguageRes treats as empty.
            ResourceDictionary languageResource = Application.Current.Resources.MergedDictionaries
                    .Where(x => x.Source != null)
                    .SingleOrDefault(x => Regex.Match(x.Source.OriginalString, languageName).Success);

            return new LanguageRes(languageResource);
        }
    }

    public class LanguageRes
    {
        private ResourceDictionary _LanguageResource { get; set; }

        public LanguageRes(ResourceDictionary rd)
        {
            _LanguageResource = rd;
        }

        /// <summary>
        /// Missing keys, a null dictionary and resources that are not strings all read as an empty
        /// string.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (_LanguageResource != null && _LanguageResource.Contains(key))
                {
                    string s = _LanguageResource[key] as string;

                    if (s != null)
                        return s;
                }

                return string.Empty;
            }
        }
    }
}
