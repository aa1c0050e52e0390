/*
 * StringEnumConverter that reads null or blank strings as the target type's default instead of
 * failing. Every other token goes to the base parser.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
namespace Messages.Serialization.JsonConverters
{
    public sealed class TolerantEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only null tokens and blank string tokens take the default path, so
            // integer tokens reach the base parser.
            if (reader.TokenType == JsonToken.Null || (reader.TokenType == JsonToken.String && string.IsNullOrWhiteSpace(reader.Value as string)))
            {
                return GetDefault(objectType);
            }

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }

        /// <summary>
        /// A value type gets its zero value, such as the enum member equal to 0. For a
        /// Nullable&lt;TEnum&gt; target, CreateInstance returns null, as it does for reference
        /// types.
        /// </summary>
        private static object GetDefault(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
