/*
 * Thin wrappers over JsonConvert with its default settings; Serialize encodes the JSON text as
 * UTF-8 without a byte order mark.
 */
using Newtonsoft.Json;

namespace PrinoTo.Utils
{
    public static class JsonSerializerHelper
    {
        public static string SerializeToString(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static byte[] Serialize(object value)
        {
            return System.Text.Encoding.UTF8.GetBytes(SerializeToString(value));
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
