/*
 * Converts between a JSON object and a Dictionary<string, string>. Reading stores each property
 * value as text, and writing emits each entry as a JSON string property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Converters
{
    public sealed class JTokenToArrayConverter : JsonConverter
    {
        #region JsonConverter implementation
        public override bool CanConvert(System.Type objectType) => true;

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            var item = JToken.Load(reader);
            // A JSON null gives a null dictionary; a token that is not an object has no JProperty
            // children and gives an empty one.
            if (item == null || item.Type == JTokenType.Null)
            {
                return null;
            }

            var result = new Dictionary<string, string>();

            var data = item.Children<JProperty>();
            foreach (var property in data)
            {
                // ToString keeps a scalar as plain text but turns a nested value into JSON text:
                // {"a":1,"b":{"c":2}} stores "1" for a and the formatted object text for b.
                result[property.Name] = property.Value.ToString();
            }

            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is Dictionary<string, string> dictionaryValue)
            {
                var jsonObject = new JObject();
                foreach (var (key, dictionaryValues) in dictionaryValue)
                {
                    // The implicit string-to-JToken conversion writes every value as a JSON
                    // string, and a value of any other type writes nothing.
                    jsonObject[key] = dictionaryValues;
                }

                jsonObject.WriteTo(writer);
            }
        }
        #endregion
    }
}
