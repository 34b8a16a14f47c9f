using System.Xml.Serialization;

namespace ZALVOTRA.ConfigCenter
{
    /// <summary>
    /// A settings file of name/value pairs (XML), read and written back in place.
    /// </summary>
    public class SettingCollections
    {
        [XmlIgnore]
        public string FilePath { get; private set; }

        public List<Setting> Settings { get; set; } = new List<Setting>();

        /// <summary>
        /// null when the file is missing or unreadable.
        /// </summary>
        public static SettingCollections Load(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    var collections = (SettingCollections)new XmlSerializer(typeof(SettingCollections)).Deserialize(stream);
                    collections.FilePath = path;
                    return collections;
                }
            }
            catch
            {
                return null;
            }
        }

        public void Save()
        {
            using (var stream = File.Create(FilePath))
                new XmlSerializer(typeof(SettingCollections)).Serialize(stream, this);
        }
    }

    public class Setting
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }
}
