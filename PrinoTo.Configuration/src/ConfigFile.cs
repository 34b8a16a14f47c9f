/*
 * Round-trips a configuration object through XmlSerializer at a path in the Configs folder under
 * the program's base directory. Load and Save both go through PathOf, so they read and write the
 * same file for a given name.
 */
using System.Xml.Serialization;

namespace PrinoTo.Configuration
{
    /// <summary>
    /// Reads and writes a configuration object as XML in the program's Configs folder.
    /// </summary>
    internal static class ConfigFile
    {
        public static string PathOf(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs", fileName);
        }

        /// <summary>
        /// A missing or unreadable file gives null.
        /// </summary>
        public static T Load<T>(string fileName) where T : class
        {
            string path = PathOf(fileName);
            // Checked first, so a missing file gives null without throwing.
            if (!File.Exists(path))
                return null;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports malformed XML as InvalidOperationException; I/O errors are
                // not caught here and reach the caller.
                return null;
            }
        }

        public static void Save<T>(string fileName, T config)
        {
            string path = PathOf(fileName);
            // Creates Configs if it is absent; File.Create then overwrites any existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, config);
            }
        }
    }
}
