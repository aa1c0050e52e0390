using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue.Rvp.Expressions
{
    /// <summary>
    /// Three-operand string operations. Their names are the serialized JSON text.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TernaryOperationType
    {
        StrSubstring, // Substring from str index to index with optional termination character
        StrReplace // returns a new string in which occurrences of a specified string in the current instance are replaced with another specified string
    }
}
