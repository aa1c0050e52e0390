/*
 * JSON converter that reads ProgrammingLanguage values, mapping two legacy names first and
 * otherwise parsing enum names case-insensitively; writing is left to StringEnumConverter.
 */
using Utilities.Common.Extensions;
using Messages.DataContracts.PmTaint;
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.Serialization.JsonConverters
{
    /// <summary>
    /// Handles legacy string values of programming languages.
    /// </summary>
    internal sealed class ProgrammingLanguageConverter: StringEnumConverter
    {
        /// <summary>
        /// Matches only ProgrammingLanguage itself, not its nullable form.
        /// </summary>
        public override bool CanConvert(Type objectType) 
            => objectType == typeof(ProgrammingLanguage);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var readValue = reader.Value.ToString();
            if (readValue.OrdinalIgnoreCaseEquals("sql"))
                return ProgrammingLanguage.PlSql;
            if (readValue.OrdinalIgnoreCaseEquals("JavaScript/TypeScript"))
                return ProgrammingLanguage.JavaScript;

            // Enum.TryParse also accepts numeric text, e.g. "3" yields the value 3 even if no
            // member has it.
            if (Enum.TryParse(readValue, true, out ProgrammingLanguage res))
                return res;

            // Any other text stops deserialization, with the reader's JSON path in the message.
            throw new JsonSerializationException(
                $"Error converting value \"{readValue}\" to type '{typeof(ProgrammingLanguage).FullName}'. Path '{reader.Path}'");
        }
    }
}
