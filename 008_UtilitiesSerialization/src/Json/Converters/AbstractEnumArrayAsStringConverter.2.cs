/*
 * Reads a flags enum from one JSON string of names separated by commas or spaces, OR-ing each
 * name's value into the result. Writing is left to StringEnumConverter, which emits flags as
 * comma-separated names in the same form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities.Serialization.Json.Converters;

public abstract class AbstractEnumArrayAsStringConverter<TEnumType> : StringEnumConverter where TEnumType : struct, Enum
{
    private readonly char[] _separators = { ',', ' ' };

    /// <summary>
    /// Subclasses fill this with aliases; each token is lowercased before the lookup, so keys that
    /// are not all lowercase never match.
    /// </summary>
    protected Dictionary<string, TEnumType> AdditionalParsingRules = new();

    public override bool CanConvert(Type objectType) => objectType == typeof(TEnumType);

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var array = reader.Value!.ToString()?.Split(_separators, StringSplitOptions.RemoveEmptyEntries) ?? Enumerable.Empty<string>();
        var finalResult = 0;
        foreach (var val in array)
        {
            if (AdditionalParsingRules.TryGetValue(val.ToLowerInvariant(), out var result))
            {
                finalResult |= Convert.ToInt32(result);
                continue;
            }

            // Example: for members A=1 and B=4, "a, B" splits into "a" and "B"; case-insensitive
            // parsing gives 1 | 4 = 5, and an unknown name throws.
            if (Enum.TryParse(val, true, out result))
                finalResult |= Convert.ToInt32(result);
            else
                throw new JsonSerializationException($"Error converting value \"{val}\" to type '{typeof(TEnumType).FullName}'. " +
                                                     $"Path '{reader.Path}'");
        }

        return Enum.ToObject(typeof(TEnumType), finalResult);
    }
}
