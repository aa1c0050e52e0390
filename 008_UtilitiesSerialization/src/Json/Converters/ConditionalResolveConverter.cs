/*
 * Base for converters that let a subclass pick the concrete T for each JSON token in
 * GetConcreteItem. ReadJson sends single values straight to GetConcreteItem. Collections go
 * through GetConcreateItems, which loads the whole JSON array and maps each element. Other
 * enumerable types fall back to the serializer, and writing is plain serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Utilities.Serialization.Json.Converters;

[Obfuscation(Feature = "-rename", ApplyToMembers = true, Exclude = false)]
public abstract class ConditionalResolveConverter<T> : JsonConverter
{
    public abstract T GetConcreteItem(JToken itemToken);

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => serializer.Serialize(writer, value);

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;
        Type targetType = objectType;
        if (typeof(IEnumerable).IsAssignableFrom(objectType))
        {
            // Any array type gets a T[], whatever its declared element type.
            if (objectType.IsArray)
                return GetConcreateItems(reader).ToArray();
            if (objectType.IsGenericType)
            {
                Type[] generics = objectType.GetGenericArguments();
                if (generics.Length == 1 && generics[0] == typeof(T))
                {
                    if (objectType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                        return GetConcreateItems(reader).ToArray();
                    if (objectType.GetGenericTypeDefinition() == typeof(IList<>))
                        return GetConcreateItems(reader).ToList();
                    // Covers collection types, such as List<T>, that have a constructor taking an
                    // IEnumerable<T>.
                    var ctor = objectType.GetConstructor(new[] { typeof(IEnumerable<T>) });
                    if (ctor != null)
                        return ctor.Invoke(new object[] { GetConcreateItems(reader) });
                }
            }
        }
        else
        {
            JToken item = JToken.ReadFrom(reader);
            return GetConcreteItem(item);
        }
        return serializer.Deserialize(reader, targetType);
    }

    /// <summary>
    /// Deferred iterator: nothing is read until enumeration starts, so each caller above consumes
    /// it before ReadJson returns and the reader moves on.
    /// </summary>
    public IEnumerable<T> GetConcreateItems(JsonReader reader)
    {
        JToken array = JToken.ReadFrom(reader);
        foreach (JToken json in array)
            yield return GetConcreteItem(json);
    }

    public override bool CanConvert(Type objectType) => true;
}
