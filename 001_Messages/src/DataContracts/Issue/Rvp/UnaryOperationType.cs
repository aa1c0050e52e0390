/*
 * Single-operand operations. They cover logic, arithmetic, conversion, string handling, Base64,
 * HTML and URL coding, and lookups of request parameters, query, headers, form, cookies and files.
 * StringEnumConverter makes Json.NET write each one by member name, so the JSON depends on names
 * and not on declaration order.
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
        GetParameterData,
        GetQueryData,
        GetHeaderData,
        GetFormData,
        GetCookieData,
        FromBase64Str,
        ToBase64Str,
        HtmlEncodeStr,
        HtmlDecodeStr,
        UrlEncodeStr,
        UrlDecodeStr,
        RequestFileContent,
        RequestFileName,
    }
}
