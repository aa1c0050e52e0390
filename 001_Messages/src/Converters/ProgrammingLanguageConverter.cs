/*
 * Reads ProgrammingLanguage values from JSON strings, matching names without regard to case and
 * accepting "sql" as an alias for PlSql. Writing is left to the inherited StringEnumConverter
 * behavior.
 */
using System;
using Messages.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Utilities.Common.Extensions;
using Messages.DataContracts.PmTaint;

namespace Messages.Converters
{
    internal sealed class ProgrammingLanguageConverter : StringEnumConverter
    {
        #region Fields
        private static char[] _separators = { ',', ' ' };
        #endregion

        #region JsonConverter implementation
        /// <summary>
        /// Only ProgrammingLanguage is claimed, so other enum types go to other converters.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ProgrammingLanguage);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var readerValue = reader.Value.ToString();

            // casing-insensitive
            var programmingLanguage = ProgrammingLanguage.None;
            // Example: "SQL" and "sql" both return PlSql here, while "PlSql" or "plsql" reach the
            // TryParse branch and give the same value.
            if (readerValue.OrdinalIgnoreCaseEquals("sql"))
            {
                programmingLanguage = ProgrammingLanguage.PlSql;
            }
            else
            {
                // Enum.TryParse also accepts numeric text and comma-separated names, so such input
                // parses without naming a single member.
                if (Enum.TryParse(readerValue, true, out ProgrammingLanguage parsedProgLang))
                {
                    programmingLanguage = parsedProgLang;
                }
                else
                {
                    // Unmatched text fails with a message that holds the value, the full name of
                    // the target type and the JSON path.
                    throw new JsonSerializationException("Error converting value \"" + readerValue + "\" to type '" +
                                                         typeof(ProgrammingLanguage).FullName + "'. Path '" +
                                                         reader.Path + "'");
                }
            }

            return programmingLanguage;
        }
        #endregion
    }
}
