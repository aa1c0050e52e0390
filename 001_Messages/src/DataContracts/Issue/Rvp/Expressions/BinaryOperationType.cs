/*
 * Binary operation kinds, written to JSON by name through StringEnumConverter, not by number.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Issue.Rvp.Expressions
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BinaryOperationType
    {
        BitwiseAnd,
        BitwiseOr,
        ExclusiveOr,
        Add,
        /// <summary>
        /// JSON carries each name exactly as written here, so renaming Substract or any other
        /// member changes the serialized text.
        /// </summary>
        Substract,
        Multiply,
        Divide,
        Modulus,
        ShiftLeft,
        ShiftRight,

        /* Comparison */
        GreaterThan,
        /// <summary>
        /// The comparison and logical members are numbered after the arithmetic ones, so inserting
        /// a member anywhere shifts the numbers of the members after it.
        /// </summary>
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Equality,

        /* Logical */
        LogicalOr,
        LogicalAnd,

        /* String comparison and other string ops */
        StrCompare,
        StrCompareNoCase,
        StrContains,
        StrStartsWith,
        StrEndsWith,
        StrIndexOf
    }
}
