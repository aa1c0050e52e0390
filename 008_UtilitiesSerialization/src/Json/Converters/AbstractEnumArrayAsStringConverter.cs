/*
 * Reads one JSON string of enum names separated by commas or spaces and ORs them into a single
 * TEnumType value, while writing stays with the inherited StringEnumConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Utilities.Serialization.Json.Converters
{
    public abstract class AbstractEnumArrayAsStringConverter<TEnumType> : StringEnumConverter 
        where TEnumType : struct, Enum
    {
        /// <summary>
        /// Aliases consulted before the enum's own names; tokens are lower-cased before lookup, so
        /// only lower-case keys can ever match.
        /// </summary>
        protected Dictionary<string, TEnumType> AdditionalParsingRules = new Dictionary<string, TEnumType>();

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TEnumType);
        }

        private readonly char[] _separators = { ',', ' ' };

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // For "Read, Write" the split gives Read and Write; RemoveEmptyEntries drops the empty
            // piece between the comma and the space.
            var values = reader.Value.ToString()?.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
            int result = 0;
            foreach (var value in values ?? Enumerable.Empty<string>())
            {
                if (AdditionalParsingRules.TryGetValue(value.ToLowerInvariant(), out var typeFromParsingRules))
                {
                    result |= Convert.ToInt32(typeFromParsingRules);
                }
                else if (Enum.TryParse<TEnumType>(value, true, out var typeFromEnum))
                {
                    result |= Convert.ToInt32(typeFromEnum);
                }
                else
                {
                    throw new JsonSerializationException(
                        $"Error converting value \"{value}\" to type '{typeof(TEnumType).FullName}'. Path '{reader.Path}'");
                }
            }

            // With Read = 1 and Write = 2 that input yields 3; an empty string yields 0.
            return Enum.ToObject(typeof(TEnumType), result);
        }
    }
}
