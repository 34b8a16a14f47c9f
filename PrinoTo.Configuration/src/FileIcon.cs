namespace PrinoTo.Configuration
{
    public static class FileIcon
    {
        /// <summary>
        /// Resource path of the icon with this key (the icons live in the Icons folder as PNG).
        /// </summary>
        public static string GetPathByKey(string key)
        {
            return string.IsNullOrEmpty(key) ? string.Empty : "/Icons/" + key + ".png";
        }
    }
}
