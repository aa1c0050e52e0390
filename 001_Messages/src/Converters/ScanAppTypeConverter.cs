/*
 * Reads a ScanAppType from a JSON string that may list several names separated by commas or
 * spaces. The names are combined with bitwise OR, and "pm" is accepted as an alias for PmTaint.
 * Writing is left to the inherited StringEnumConverter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Utilities.Common.Extensions;

namespace Messages.Converters
{
    internal sealed class ScanAppTypeConverter : StringEnumConverter
    {
        #region Fields
        private static readonly char[] _separators = { ',', ' ' };
        #endregion

        #region JsonConverter implementation
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Messages.DataContracts.Enums.ScanAppType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var readerValue = reader.Value.ToString();

            //Need this split to handle multiple types being added
            var types = readerValue.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
            // Starting from None means an empty string, or one made only of separators, yields
            // None.
            var convertedType = Messages.DataContracts.Enums.ScanAppType.None;

            foreach (var type in types)
            {
                // casing-insensitive
                if (type.OrdinalIgnoreCaseEquals("pm"))
                {
                    // continue skips TryParse for the alias. Example: "pm, PmTaint" splits into
                    // "pm" and "PmTaint", both give PmTaint, and OR leaves a single PmTaint.
                    convertedType |= Messages.DataContracts.Enums.ScanAppType.PmTaint;
                    continue;
                }
                // Each token parses without regard to case, and Enum.TryParse accepts numeric
                // tokens as well.
                if (Enum.TryParse(type, true, out Messages.DataContracts.Enums.ScanAppType parsedScanType))
                {
                    convertedType |= parsedScanType;
                }
                else
                {
                    // A single unknown token rejects the whole value, and the message names that
                    // token and the JSON path.
                    throw new JsonSerializationException("Error converting value \"" + type + "\" to type '" +
                                                         typeof(Messages.DataContracts.Enums.ScanAppType).FullName + "'. Path '" +
                                                         reader.Path + "'");
                }
            }

            return convertedType;
        }
        #endregion
    }
}
