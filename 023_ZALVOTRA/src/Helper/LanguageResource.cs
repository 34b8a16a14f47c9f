using System.Windows;

namespace ZALVOTRA.Helper
{
    /// <summary>
    /// The texts of one language dictionary, read by key like 002's LanguageRes.
    /// </summary>
    public class LanguageResource : PrinoTo.Framework.LanguageRes
    {
        public LanguageResource(ResourceDictionary dictionary)
            : base(dictionary)
        {
        }
    }
}
