/*
 * Unary operation kinds, written to JSON by name. They cover logic and arithmetic, string
 * conversion and tests, lookups of request parameter, query, header, form and cookie data,
 * encoding, and request file access.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue.Rvp.Expressions
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UnaryOperationType
    {
        LogicalNot,
        BitNot,
        Minus,
        Plus,
        ToStr,
        ToInt,
        IsIntStr,
        StrLen,
        StrToLower,
        StrToUpper,
        StrTrim,
        GetParameterData, // Optional<String> // More generic name
        GetQueryData, // Optional<String> //
        GetHeaderData, // Optional<String>
        GetFormData, // Optional<String>
        GetCookieData, // Optional<String>
        /// <summary>
        /// The encoding members come in inverse pairs: from/to Base64, HTML encode/decode and URL
        /// encode/decode.
        /// </summary>
        FromBase64Str,
        ToBase64Str,
        HtmlEncodeStr,
        HtmlDecodeStr,
        UrlEncodeStr,
        UrlDecodeStr,

        /* I\O */
        RequestFileContent,
        RequestFileName // Note: detailed path == RequestFileName\RequestFileContent+
    }
}
