using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Utilities.Serialization.Json.Converters
{
    /// <summary>
    /// CanConvert accepts every type, so the checks in ReadJson alone decide which reads are
    /// redirected to T.
    /// </summary>
    public class AbstractionResolveConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        /// <summary>
        /// if objectType == someType[], where T inheritance of someType
        /// will return T[]
        /// if objectType == List{someType}, where T inheritance of someType
        /// will return List{T}
        /// otherwise will return T, where T inheritance of someType
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type readType = objectType;
            if (typeof(IEnumerable).IsAssignableFrom(objectType))
            {
                // if array or list - convert everything correctly
                if (objectType.IsArray && objectType.GetElementType().IsAssignableFrom(typeof(T)))
                {
                    // An array of a base of T is read as T[], for example Base[] becomes T[]. For
                    // a reference type T, array covariance keeps the result assignable to Base[].
                    readType = typeof(T).MakeArrayType();
                }
                else if (objectType.IsGenericType)
                {
                    var genericArguments = objectType.GetGenericArguments();
                    // Only generic types with one type argument are rebuilt, for example
                    // List<Base> becomes List<T>. Dictionaries and other shapes are read as
                    // declared.
                    if (genericArguments.Length == 1 && genericArguments[0].IsAssignableFrom(typeof(T)))
                    {
                        readType = objectType.GetGenericTypeDefinition().MakeGenericType(typeof(T));
                    }
                }
            }
            else if (objectType.IsAssignableFrom(typeof(T)))
            {
                // trying to deserialize as concrete type
                readType = typeof(T);
            }

            // Types unrelated to T are read as declared.
            return serializer.Deserialize(reader, readType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
