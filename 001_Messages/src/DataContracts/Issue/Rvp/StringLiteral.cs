using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents string literal.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public sealed class StringLiteral : Literal<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringLiteral"/> class.
        /// </summary>
        /// <param name="value">Literal value.</param>
        [SerializationConstructor]
        public StringLiteral(string value) : base(value)
        {
        }
    }
}
