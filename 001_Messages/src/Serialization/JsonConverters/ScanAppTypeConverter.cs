/*
 * Enum-array string converter for ScanAppType whose AdditionalParsingRules also map the input "pm"
 * to ScanAppType.PmTaint.
 */
using Messages.DataContracts.Enums;
using Utilities.Serialization.Json.Converters;
namespace Messages.Serialization.JsonConverters
{
    internal sealed class ScanAppTypeConverter : AbstractEnumArrayAsStringConverter<ScanAppType>
    {
        public ScanAppTypeConverter()
        {
            AdditionalParsingRules = new()
            {
                { "pm", ScanAppType.PmTaint }
            };
        }
    }
}
