/*
 * Newtonsoft.Json converter that reads a JSON object into a Dictionary<string, string[]>, one
 * entry per property. It writes such a dictionary back as an object of arrays.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
namespace Messages.Serialization.JsonConverters
{
    public sealed class JArraysToArrayConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);

            if (token.Type == JTokenType.Null)
                return null;

            var dict = new Dictionary<string, string[]>();

            // Only property children are taken, so an array or scalar token gives an empty
            // dictionary. A repeated property name keeps its last value.
            foreach (var prop in token.Children<JProperty>())
            {
                dict[prop.Name] = prop.Value.ToObject<string[]>();
            }

            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Any other value, including null, writes nothing at all.
            if (value is Dictionary<string, string[]> dict)
            {
                var jo = new JObject();
                foreach (var kv in dict)
                {
                    jo[kv.Key] = JToken.FromObject(kv.Value);
                }
                jo.WriteTo(writer);
            }
        }
    }
}
