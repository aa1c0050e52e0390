using System;
using System.Reflection;
using AI.Domain.ScanSettings.Enums;
using Newtonsoft.Json;

namespace AI.Domain.SettingsFile.Serialization
{
    /// <summary>
    /// Writes a language group by its name and reads it from any of its names, in any case, or
    /// from its number. A group has several names (later revisions renamed some); the name
    /// written is always the first one the enum declares for it.
    /// </summary>
    public sealed class LegacyProgrammingLanguagesGroupConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (Nullable.GetUnderlyingType(objectType) ?? objectType) == typeof(LegacyProgrammingLanguageGroup);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // The fields come in the order the enum declares them; Enum.GetName may pick any alias.
            var field = Array.Find(typeof(LegacyProgrammingLanguageGroup).GetFields(BindingFlags.Public | BindingFlags.Static),
                x => x.GetValue(null).Equals(value));
            writer.WriteValue(field?.Name ?? ((int)value).ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    return Nullable.GetUnderlyingType(objectType) != null ? null : LegacyProgrammingLanguageGroup.None;
                case JsonToken.Integer:
                    return (LegacyProgrammingLanguageGroup)Convert.ToInt32(reader.Value);
                case JsonToken.String when Enum.TryParse((string)reader.Value, true, out LegacyProgrammingLanguageGroup group):
                    return group;
                default:
                    throw new JsonSerializationException($"Can't read \"{reader.Value}\" as a language group.");
            }
        }
    }
}
