using System.Windows;

namespace ZALVOTRA.Helper
{
    /// <summary>
    /// The texts of one language dictionary, read by key like PrinoTo.Framework's LanguageRes.
    /// </summary>
    public class LanguageResource : PrinoTo.Framework.LanguageRes
    {
        public LanguageResource(ResourceDictionary dictionary)
            : base(dictionary)
        {
        }
    }
}
