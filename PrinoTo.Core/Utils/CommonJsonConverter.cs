/*
 * ReadJson buffers one JSON object and converts its discriminator to TKey. It asks FindType for a
 * matching concrete subclass, then creates that type and populates it from the buffer.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrinoTo.Utils
{
    /// <summary>
    /// Reads a TBase from JSON as the subclass whose TAttribute matches the value of the property named
    /// TypeName; without a match the declared type is used when it can be created. Writing is Newtonsoft's
    /// default, which keeps that property.
    /// </summary>
    public abstract class CommonJsonConverter<TBase, TKey, TAttribute> : JsonConverter
        where TAttribute : Attribute, ITypeLocator<TKey>
    {
        protected abstract string TypeName { get; }

        public override bool CanWrite { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return typeof(TBase).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Buffering the whole object lets the discriminator appear anywhere in it.
            JObject jobj = JObject.Load(reader);
            JToken token = jobj[TypeName];
            // A missing or null discriminator skips the lookup; a value that cannot convert to
            // TKey throws from ToObject.
            Type type = token == null || token.Type == JTokenType.Null ? null : FindType(token.ToObject<TKey>(serializer));
            if (type == null)
                type = objectType;
            // Falls back to objectType, so when nothing matched and that type is abstract, reading
            // fails here instead of at instantiation.
            if (type.IsAbstract)
                throw new JsonSerializationException(string.Format("No type of {0} for {1} = {2}", typeof(TBase).Name, TypeName, token));
            // Needs a public parameterless constructor; Populate then fills the instance without
            // passing the root object through this converter again.
            object target = Activator.CreateInstance(type);
            using (JsonReader objectReader = jobj.CreateReader())
            {
                serializer.Populate(objectReader, target);
            }
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Not reached through the serializer, since CanWrite is false.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The first match wins, in assembly order and then type order; an assembly that partly
        /// fails to load contributes the types that did load. Each call rescans, and nothing is
        /// cached.
        /// </summary>
        private static Type FindType(TKey key)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = Array.FindAll(ex.Types, t => t != null);
                }
                foreach (Type type in types)
                {
                    if (!typeof(TBase).IsAssignableFrom(type) || type.IsAbstract)
                        continue;
                    foreach (TAttribute attribute in type.GetCustomAttributes(typeof(TAttribute), false))
                    {
                        if (attribute.IsEqualType(key))
                            return type;
                    }
                }
            }
            return null;
        }
    }
}
