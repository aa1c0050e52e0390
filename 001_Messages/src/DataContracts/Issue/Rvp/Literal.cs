using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents a literal - an expression without operation, that contains only value.
    /// </summary>
    /// <typeparam name="T">Underlying value type.</typeparam>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public abstract class Literal<T> : RvpExpressionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Literal{T}"/> class.
        /// </summary>
        /// <param name="value">Literal value.</param>
        [SerializationConstructor]
        protected Literal(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets literal value.
        /// </summary>
        [Key("value"), JsonConverter(typeof(Serialization.JsonConverters.EscapeNullByteConverter))]
        public T Value { get; }

        /// <summary>
        /// Compares values with object.Equals, so two null values are equal.
        /// </summary>
        public override bool Equals(object obj) => obj is Literal<T> other && Equals(Value, other.Value);
        /// <summary>
        /// A null value hashes as 0.
        /// </summary>
        public override int GetHashCode() => new HashCode(77893).Add(Value?.GetHashCode() ?? 0);
    }
}
