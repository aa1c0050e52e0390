/*
 * Single nullary operation kind, HttpMethod, written to JSON by name.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue.Rvp.Expressions
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NullaryOperationType
    {
        HttpMethod
    }
}
