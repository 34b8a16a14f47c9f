namespace ZALVOTRA.Updater
{
    /// <summary>
    /// Holds the language dictionary App merged, for code that names channels in that language.
    /// </summary>
    public static class LanguageHelper
    {
        public static LanguageResource LanguageResource { get; private set; } = new LanguageResource(null);

        public static void SetLanguageResource(LanguageResource languageResource)
        {
            LanguageResource = languageResource;
        }
    }
}
