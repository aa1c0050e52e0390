/*
 * Translates between IssueLevel and an integer code in JSON: 0 is High, 1 Medium, 2 Low and 3
 * Potential, while -1 and every other input stand for None. Reading and writing share this table,
 * so each of the five named levels reads back as itself.
 */
using System;
using Messages.DataContracts;
using Newtonsoft.Json;
using AI.Domain.Issue;

namespace Messages.Converters
{
    internal sealed class ResourceLevelToIssueLevelConverter : JsonConverter
    {
        #region JsonConverter implementation
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // A JSON null maps to None instead of failing.
            if (reader.TokenType == JsonToken.Null)
            {
                return IssueLevel.None;
            }

            try
            {
                // Only integer tokens are mapped; a string such as "2" or a float such as 2.0
                // falls through to None.
                if (reader.TokenType == JsonToken.Integer)
                {
                    // The unboxing cast expects the reader to hold the integer as a long; if it
                    // holds another type, the cast throws and is rethrown below as a
                    // JsonSerializationException.
                    switch ((long)reader.Value)
                    {
                        case -1:
                            return IssueLevel.None;
                        case 0:
                            return IssueLevel.High;
                        case 1:
                            return IssueLevel.Medium;
                        case 2:
                            return IssueLevel.Low;
                        case 3:
                            return IssueLevel.Potential;
                    }
                }

                return IssueLevel.None;
            }
            catch (Exception ex)
            {
                throw new JsonSerializationException("Error while parsing.", ex);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var issueLevel = (IssueLevel)value;

            switch (issueLevel)
            {
                case IssueLevel.High:
                    writer.WriteValue(0);
                    return;
                case IssueLevel.Medium:
                    writer.WriteValue(1);
                    return;
                case IssueLevel.Low:
                    writer.WriteValue(2);
                    return;
                case IssueLevel.Potential:
                    writer.WriteValue(3);
                    return;
            }

            // Levels outside the four cases above, None included, are written as -1.
            writer.WriteValue(-1);
        }
        #endregion
    }
}
