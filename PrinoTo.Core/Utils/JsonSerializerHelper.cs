using Newtonsoft.Json;

namespace PrinoTo.Utils
{
    public static class JsonSerializerHelper
    {
        public static string SerializeToString(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T DeserializeFromString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
