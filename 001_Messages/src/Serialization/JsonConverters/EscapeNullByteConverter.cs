/*
 * Swaps NUL characters in strings for the ReplaceByte character when writing and swaps them back
 * when reading, so string values never carry a NUL in the JSON text. Null and non-string values
 * pass through unchanged.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Messages.Serialization.JsonConverters;

public sealed class EscapeNullByteConverter : JsonConverter
{
	public const string NullByte = "\0";
	public const string ReplaceByte = "\uE567";
	
	public override bool CanConvert(Type objectType)
	{
		return true;
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			return null;
		}
		if ( reader.Value is string readValue )
		{
			// Every ReplaceByte in the text becomes a NUL, including one that was already in the
			// string before it was written.
			return Regex.Replace(readValue, ReplaceByte, NullByte, RegexOptions.Compiled);
		}
		return reader.Value;
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value == null)
		{
			writer.WriteNull();
			return;
		}
		if ( value is string stringValue )
		{
			writer.WriteValue(Regex.Replace(stringValue, NullByte, ReplaceByte, RegexOptions.Compiled));
			return;
		}
	
		writer.WriteValue(value);
	
	}
}
