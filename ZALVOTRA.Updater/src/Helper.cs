using System.Diagnostics;

namespace ZALVOTRA.Updater
{
    public static class Helper
    {
        /// <summary>
        /// "key=value" pairs split by separator; blanks around keys and values are trimmed, pairs
        /// without '=' skipped, and a repeated key keeps its last value.
        /// </summary>
        public static Dictionary<string, string> ParseKeyValuePairFromText(string text, char separator)
        {
            var dic = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
                return dic;
            foreach (var pair in text.Split(separator))
            {
                int index = pair.IndexOf('=');
                if (index <= 0)
                    continue;
                dic[pair.Substring(0, index).Trim()] = pair.Substring(index + 1).Trim();
            }
            return dic;
        }

        /// <summary>
        /// A channel value "{FW:..,COM:..,SN:..}" split by separator into firmware version, serial
        /// number and port; a missing field is empty.
        /// </summary>
        public static (string firmwareVersion, string sn, string port) ParseChannelText(string text, char separator)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in (text ?? string.Empty).Trim().Trim('{', '}').Split(separator))
            {
                int index = field.IndexOf(':');
                if (index > 0)
                    fields[field.Substring(0, index).Trim()] = field.Substring(index + 1).Trim();
            }
            fields.TryGetValue("FW", out string firmwareVersion);
            fields.TryGetValue("SN", out string sn);
            fields.TryGetValue("COM", out string port);
            return (firmwareVersion ?? string.Empty, sn ?? string.Empty, port ?? string.Empty);
        }

        /// <summary>
        /// The file's version resource, or empty when the file is missing.
        /// </summary>
        public static string GetFileVersion(string path)
        {
            if (!File.Exists(path))
                return string.Empty;
            return FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty;
        }
    }
}
