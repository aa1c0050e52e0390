/*
 * Three-operand string operations; StringEnumConverter makes Json.NET write them by name, such as
 * "StrReplace".
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Messages.DataContracts.Issue.Rvp
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TernaryOperationType
    {
        StrSubstring,
        StrReplace,
    }
}
