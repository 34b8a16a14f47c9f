using System.Windows;

namespace ZALVOTRA.Helper
{
    /// <summary>
    /// The texts of one language dictionary. A missing dictionary, key or non-text value gives an
    /// empty string.
    /// </summary>
    public class LanguageResource
    {
        private readonly ResourceDictionary _dictionary;

        public LanguageResource(ResourceDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        public string this[string key]
        {
            get
            {
                if (_dictionary != null && _dictionary.Contains(key))
                {
                    return _dictionary[key] as string ?? string.Empty;
                }
                return string.Empty;
            }
        }
    }
}
