/*
 * Newtonsoft.Json converter that reads a JSON object into a Dictionary<string, string>, turning
 * each property value into text. It writes such a dictionary back as an object of string values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
namespace Messages.Serialization.JsonConverters
{
    public sealed class JTokenToArrayConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);

            if (token.Type == JTokenType.Null)
                return null;

            var dict = new Dictionary<string, string>();

            foreach (var prop in token.Children<JProperty>())
            {
                // The token's text is used: for {"n": 5, "o": {"a": 1}}, n becomes "5" and o
                // becomes the object's JSON text. Writing back then emits both as JSON strings.
                dict[prop.Name] = $"{prop.Value}"; // Всегда строка
            }

            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is Dictionary<string, string> dict)
            {
                var jo = new JObject();
                foreach (var kv in dict)
                {
                    jo[kv.Key] = kv.Value;
                }
                jo.WriteTo(writer);
            }
        }
    }
}
