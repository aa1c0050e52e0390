/*
 * Converts flags enums to and from a JSON array of booleans, one per nonzero member in
 * Enum.GetValues order, so position i says whether the i-th nonzero flag is set. Writing builds
 * the array in FlagEnumToBoolArray and then pads it. Reading collects the booleans and rebuilds
 * the value in BoolArrayToFlagEnum, which relies on the same member order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities.Serialization.Json.Converters;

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
            var flagsArray = FlagEnumToBoolArray((Enum)value);
            writer.WriteStartArray();
            foreach (var val in flagsArray)
                writer.WriteValue(val);
            // Pads one false per zero-valued member, so the array length equals the member count.
            // Reading only indexes members for true entries, so this padding is harmless.
            var missFlagsCount = Enum.GetValues(value.GetType()).Length - flagsArray.Length;
            for (int i = 0; i < missFlagsCount; i++)
                writer.WriteValue(false);
            writer.WriteEndArray();
        }
        catch (Exception)
        {
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            if (!IsNullable(objectType))
                throw new JsonSerializationException($"Cannot convert null value to {objectType}.");

            return null;
        }

        List<bool> boolArray = new();
        try
        {
            // The first Read moves past StartArray, and the loop stops at the first non-boolean
            // token, normally EndArray, which is where the converter must leave the reader.
            while (reader.Read() && reader.TokenType == JsonToken.Boolean)
                boolArray.Add(reader.Value is not null && (bool)reader.Value);
            return BoolArrayToFlagEnum(boolArray.ToArray(), objectType);
        }
        catch (Exception ex)
        {
            throw new JsonSerializationException("Error while parsing bool array.", ex);
        }
    }

    public override bool CanConvert(Type objectType)
    {
        Type t = IsNullable(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;

        if (t == null)
            return false;
        return t.IsEnum;
    }

    public static bool IsNullable(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);

    private static bool[] FlagEnumToBoolArray(Enum input)
    {
        // Example: for None=0, A=1, B=2, C=4 with value A|C, this gives [true, false, true], and
        // WriteJson appends one false for None.
        Enum[] flagsArray = Enum.GetValues(input.GetType()).Cast<Enum>().Where(x => Convert.ToInt32(x) != 0).ToArray();
        var boolValues = new bool[flagsArray.Length];
        for (var i = 0; i < flagsArray.Length; i++)
            boolValues[i] = input.HasFlag(flagsArray[i]);
        return boolValues;
    }

    private static object BoolArrayToFlagEnum(bool[] flags, Type enumType)
    {
        enumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
        // Entry i is the i-th nonzero member, in the order FlagEnumToBoolArray writes them.
        Enum[] flagsArray = Enum.GetValues(enumType).Cast<Enum>().Where(x => Convert.ToInt32(x) != 0).ToArray();
        var binaryString = 0;
        for (var i = 0; i < flags.Length; i++)
        {
            // A true entry beyond the count of nonzero members fails here, and the failure is
            // reported as a bool-array parsing error.
            if (flags[i])
                binaryString |= Convert.ToInt32(flagsArray[i]);
        }
        return Enum.ToObject(enumType, binaryString);
    }
}
