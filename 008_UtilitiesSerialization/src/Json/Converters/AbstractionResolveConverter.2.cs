/*
 * Deserializes members declared as a base type or interface as the concrete type T. It also swaps
 * the element type of arrays and single-argument generic collections. Writing is plain
 * serialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections;

namespace Utilities.Serialization.Json.Converters;

public class AbstractionResolveConverter<T> : JsonConverter
{
    public override bool CanConvert(Type objectType) => true;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        Type targetType = objectType;
        // Example: with Foo implementing IFoo and T as Foo, IFoo[] becomes Foo[] and List<IFoo>
        // becomes List<Foo>. A type with two generic arguments, such as a dictionary, is left
        // unchanged.
        if (typeof(IEnumerable).IsAssignableFrom(objectType))
        {
            if (objectType.IsArray && objectType.GetElementType().IsAssignableFrom(typeof(T)))
                targetType = typeof(T).MakeArrayType();
            else if (objectType.IsGenericType)
            {
                Type[] generics = objectType.GetGenericArguments();
                if (generics.Length == 1 && generics[0].IsAssignableFrom(typeof(T)))
                    targetType = objectType.GetGenericTypeDefinition().MakeGenericType(typeof(T));
            }
        }
        else if (objectType.IsAssignableFrom(typeof(T)))
            targetType = typeof(T);
        return serializer.Deserialize(reader, targetType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => serializer.Serialize(writer, value);
}
