using Newtonsoft.Json;

namespace ZALVOTRA.Helper
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A copy sharing nothing with the original (public state through JSON), of the same type.
        /// </summary>
        public static object DeepClone(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj), obj.GetType());
        }
    }
}
