/*
 * Writes a flags enum as a JSON array of booleans, one per nonzero member in Enum.GetValues order,
 * and reads such an array back into the enum. Both directions build the same filtered member list,
 * so position i names the same member each way. Nullable enums are accepted, with JSON null mapped
 * to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Utilities.Serialization.Json.Converters
{
    public class StringBoolArrayFlagsEnumConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            
            try
            {
                // For None = 0, A = 1, B = 2, C = 4 and the value A | C this gives true, false,
                // true.
                var flags = FlagEnumToBoolArray((Enum)value);
                writer.WriteStartArray();
                foreach (var flag in flags)
                {
                    writer.WriteValue(flag);
                }

                // GetValues counts zero-valued members too, so the example appends one false; on
                // read, positions holding false never look up a member.
                var skippedFlags = Enum.GetValues(value.GetType()).Length - flags.Length;
                for (var i = 0; i < skippedFlags; i++)
                {
                    writer.WriteValue(false);
                }

                writer.WriteEndArray();
            } catch (Exception) { /* SKIP */}
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JSON null is only allowed when the target type is Nullable<T>.
            if (reader.TokenType == JsonToken.Null)
            {
                if (!IsNullable(objectType))
                {
                    throw new JsonSerializationException($"Cannot convert null value to {objectType}.");
                }
                return null;
            }
            
            var list = new List<bool>();
            try
            {
                // Reads booleans until the first token of another kind, normally EndArray.
                while (reader.Read() && reader.TokenType == JsonToken.Boolean)
                {
                    list.Add(reader.Value != null && (bool) reader.Value);
                }
                return BoolArrayToFlagEnum(list.ToArray(), objectType);
            }
            catch (Exception e)
            {
                // Failures from reading or mapping surface as JsonSerializationException with the
                // original as the inner exception.
                throw new JsonSerializationException("Error while parsing bool array.", e);
            }
        }

        public override bool CanConvert(Type objectType)
        {
            var t = IsNullable(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
            if (t is null)
                return false;

            return t.IsEnum;
        }

        public static bool IsNullable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        private static bool[] FlagEnumToBoolArray(Enum input)
        {
            // Zero-valued members are dropped because HasFlag with a zero value is always true and
            // would carry no information.
            Enum[] arrValues = Enum.GetValues(input.GetType()).Cast<Enum>().Where(x=> Convert.ToInt32(x) != 0).ToArray();
            bool[] bits = new bool[arrValues.Length];
            for (int i = 0; i < arrValues.Length; i++)
            {
                bits[i] = input.HasFlag(arrValues[i]);
            }

            return bits;
        }
        
        private static object BoolArrayToFlagEnum(bool[] flags, Type enumType)
        {
            // Unwraps Nullable<T> so Enum.GetValues and Enum.ToObject receive the enum type
            // itself.
            enumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            // Position i is the i-th nonzero member, in the order FlagEnumToBoolArray writes them.
            Enum[] arrValues = Enum.GetValues(enumType).Cast<Enum>().Where(x=> Convert.ToInt32(x) != 0).ToArray();
            int result = 0;
            for (int i = 0; i < flags.Length; i++)
            {
                if (flags[i])
                {
                    // Bits are combined as int, e.g. true, false, true gives 1 | 4 = 5, turned
                    // back into the enum at the end.
                    result |= Convert.ToInt32(arrValues[i]);
                }
            }
            return Enum.ToObject(enumType, result);
        }
    }
}
