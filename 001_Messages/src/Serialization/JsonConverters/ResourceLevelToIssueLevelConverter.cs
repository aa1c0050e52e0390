/*
 * Newtonsoft.Json converter between a numeric severity and IssueLevel. On read, -1, 0, 1, 2 and 3
 * become Unknown, Critical, High, Medium and Low, and writing applies the reverse mapping.
 */
using AI.Domain.Issue;
using Newtonsoft.Json;
using System;
namespace Messages.Serialization.JsonConverters
{
    internal sealed class ResourceLevelToIssueLevelConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Null, any other integer and any non-integer token all become Unknown, so a read
            // result is always one of the five named levels.
            if (reader.TokenType == JsonToken.Null)
                return IssueLevel.Unknown;

            try
            {
                if (reader.TokenType == JsonToken.Integer)
                {
                    // An integer too large for long arrives as a BigInteger. The cast then fails,
                    // and the error is rethrown as JsonSerializationException.
                    long levelNumber = (long)reader.Value;
                    return levelNumber switch
                    {
                        -1 => IssueLevel.Unknown,
                        0 => IssueLevel.Critical,
                        1 => IssueLevel.High,
                        2 => IssueLevel.Medium,
                        3 => IssueLevel.Low,
                        _ => IssueLevel.Unknown
                    };
                }
            }
            catch (Exception exception)
            {
                throw new JsonSerializationException("Error while parsing.", exception);
            }
            return IssueLevel.Unknown;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null) return;
            var issueLevel = (IssueLevel)value;

            // Example: High writes 1, and a level with no arm writes -1, the same as Unknown.
            int num = issueLevel switch
            {
                IssueLevel.Unknown => -1,
                IssueLevel.Critical => 0,
                IssueLevel.High => 1,
                IssueLevel.Medium => 2,
                IssueLevel.Low => 3,
                _ => -1
            };
            writer.WriteValue(num);
        }
    }
}
