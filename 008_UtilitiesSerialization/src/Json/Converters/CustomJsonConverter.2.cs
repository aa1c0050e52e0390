/*
 * Base for read-only converters: ReadJson loads the current token as a JObject, so it must be a
 * JSON object, and hands it with the requested type to the subclass's Create. CanWrite false makes
 * the serializer write values normally.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace Utilities.Serialization.Json.Converters;

[Obfuscation(Feature = "-rename", ApplyToMembers = true, Exclude = false)]
public abstract class CustomJsonConverter<T> : JsonConverter
{
    protected abstract T Create(Type objectType, JObject jsonObject);

    public override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

    public override bool CanWrite => false;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JObject jObj = JObject.Load(reader);
        return Create(objectType, jObj);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => serializer.Serialize(writer, value);
}
