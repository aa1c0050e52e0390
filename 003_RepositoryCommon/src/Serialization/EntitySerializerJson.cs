/*
 * Thin wrappers over Newtonsoft.Json with its default settings that pass null through instead of
 * handing it to the library: a null object becomes a null string, and a null string becomes the
 * target type's default value.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Repository.Common.Serialization
{
    public static class EntitySerializerJson
    {
        /// <summary>
        /// Serialize object to JSON.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Serialize(object value)
        {
            // Returning null here, rather than the JSON text "null" that the library would
            // produce, means a null value round-trips as a null string.
            if (value == null)
                return null;

            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Deserialize JSON to object.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T Deserialize<T>(string json)
        {
            if (json != null)
                return JsonConvert.DeserializeObject<T>(json);

            return default;
        }

        /// <summary>
        /// Deserialize JSON to object.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static object Deserialize(Type type, string json)
        {
            if (json != null)
                return JsonConvert.DeserializeObject(json, type);

            return GetDefault(type);
        }

        private static object GetDefault(Type type)
        {
            // Value types get a fresh zeroed instance, so typeof(int) yields a boxed 0, the same
            // result default(T) gives in the generic overload; reference types get null.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
