/*
 * Newtonsoft.Json converter that reads either a JSON array or a single value into a T[]. "x" reads
 * as a one-element array ["x"], and ["x","y"] as a two-element array. Writing hands the value
 * straight to the passed serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
namespace Messages.Serialization.JsonConverters
{
    public sealed class SingleToArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);

            if (token.Type == JTokenType.Null)
                return null;

            if (token.Type == JTokenType.Array)
            {
                return token.ToObject<T[]>();
            }
            else
            {
                return new T[] { token.ToObject<T>() };
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // There is no unwrapping on write, so a one-element array is written as an array.
            serializer.Serialize(writer, value);
        }
    }
}
