using Newtonsoft.Json;

namespace Obdalio.Core
{
    /// <summary>Stores a unit as its id and reads it back as the registered unit with that id.</summary>
    public class UnitJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(Unit).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            if (reader.TokenType == JsonToken.Integer)
                return Units.GetUnitById(Convert.ToInt32(reader.Value)) ?? Unit.Empty;
            // older files: an object with an Id member
            var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
            var id = (int?)obj["Id"] ?? 0;
            return Units.GetUnitById(id) ?? Unit.Empty;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                writer.WriteNull();
            else
                writer.WriteValue(((Unit)value).Id);
        }
    }
}
