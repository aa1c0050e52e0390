/*
 * Value types of expressions, written to JSON by name through StringEnumConverter; Unknown is 0.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue.Rvp.Expressions;

[Serializable]
[JsonConverter(typeof(StringEnumConverter))]
public enum ExpressionType
{
    Unknown,
    Long,
    ULong,
    Int,
    UInt,
    Byte,
    UByte,
    Float,
    Double,
    String,
    Char,
    Bool
}
