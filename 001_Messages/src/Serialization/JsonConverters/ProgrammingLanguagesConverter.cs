/*
 * Enum-array string converter for ProgrammingLanguages whose AdditionalParsingRules map "sql" to
 * PlSql and "javascript/typescript" to JavaScript.
 */
using Messages.DataContracts.PmTaint;
using Utilities.Serialization.Json.Converters;
namespace Messages.Serialization.JsonConverters
{
    internal class ProgrammingLanguagesConverter : AbstractEnumArrayAsStringConverter<ProgrammingLanguages>
    {
        public ProgrammingLanguagesConverter()
        {
            AdditionalParsingRules = new()
            {
                { "sql", ProgrammingLanguages.PlSql },
                { "javascript/typescript", ProgrammingLanguages.JavaScript }
            };
        }
    }
}
