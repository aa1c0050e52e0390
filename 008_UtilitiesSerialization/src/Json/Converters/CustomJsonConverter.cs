/*
 * Base for read-only converters: ReadJson loads the whole current JSON object into a JObject and
 * passes it, with the requested type, to the subclass's Create, which decides which T to build and
 * fills it.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Utilities.Serialization.Json.Converters
{
    [Obfuscation(Exclude = false, Feature = "-rename", ApplyToMembers = true)]
    public abstract class CustomJsonConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jsonObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Returning false makes Newtonsoft.Json serialize these types without this converter, so
        /// WriteJson is not reached.
        /// </summary>
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Load JObject from stream.
            JObject jObject = JObject.Load(reader);

            // Create target object based on JObject.
            T target = Create(objectType, jObject);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
