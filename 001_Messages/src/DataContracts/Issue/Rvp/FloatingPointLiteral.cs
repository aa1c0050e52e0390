using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents floating point literal.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public sealed class FloatingPointLiteral : Literal<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FloatingPointLiteral"/> class.
        /// </summary>
        /// <param name="value">Literal value.</param>
        [SerializationConstructor]
        public FloatingPointLiteral(double value) : base(value)
        {
        }
    }
}
