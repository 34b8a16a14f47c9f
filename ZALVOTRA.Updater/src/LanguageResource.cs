using System.Windows;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// The chosen language dictionary, read by key like PrinoTo.Framework's LanguageRes.
    /// </summary>
    public class LanguageResource : PrinoTo.Framework.LanguageRes
    {
        public LanguageResource(ResourceDictionary rd)
            : base(rd)
        {
        }
    }
}
