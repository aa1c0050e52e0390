/*
 * Converts between a JSON object whose property values are string arrays and a Dictionary<string,
 * string[]>. Reading copies the object's properties into the dictionary, and writing builds a
 * JObject from the entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Converters
{
    public sealed class JArraysToArrayConverter : JsonConverter
    {
        #region JsonConverter implementation
        public override bool CanConvert(System.Type objectType) => true;

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            var item = JToken.Load(reader);
            // A JSON null yields a null dictionary, not an empty one.
            if (item == null || item.Type == JTokenType.Null)
            {
                return null;
            }

            var result = new Dictionary<string, string[]>();

            // Only JProperty children count, so an array or scalar token yields an empty
            // dictionary.
            var data = item.Children<JProperty>();
            foreach (var property in data)
            {
                // Indexer assignment lets a repeated property name keep its last value instead of
                // throwing; e.g. {"a":["x","y"]} gives result["a"] = ["x","y"].
                result[property.Name] = property.Value.ToObject<string[]>();
            }

            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A value that is not a Dictionary<string, string[]> writes nothing to the writer.
            if (value is Dictionary<string, string[]> dictionaryValue)
            {
                var jsonObject = new JObject();
                foreach (var (key, dictionaryValues) in dictionaryValue)
                {
                    jsonObject[key] = JToken.FromObject(dictionaryValues);
                }

                jsonObject.WriteTo(writer);
            }
        }
        #endregion
    }
}
