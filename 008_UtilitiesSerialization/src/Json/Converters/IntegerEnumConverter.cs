/*
 * Reads enums and nullable enums from JSON integers and passes values to the writer as they are
 * when writing.
 */
using Newtonsoft.Json;
using System;

namespace Utilities.Serialization.Json.Converters;

public class IntegerEnumConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) => (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            // Null, and any non-integer token such as a string, gives the boxed int -1 rather than
            // an enum value.
            return -1;
        }

        try
        {
            if (reader.TokenType == JsonToken.Integer)
            {
                var value = Convert.ToInt32(reader.Value);
                // Enum.ToObject accepts integers that match no declared member. A value beyond int
                // range makes Convert.ToInt32 throw, and that exception is wrapped below.
                return Enum.ToObject(Nullable.GetUnderlyingType(objectType) ?? objectType, value);
            }

            // set unknown value
            return -1;
        }
        catch (Exception ex)
        {
            throw new JsonSerializationException("Error while parsing.", ex);
        }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(value);
}
