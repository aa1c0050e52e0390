using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents integer literal.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public sealed class IntLiteral : Literal<int> 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntLiteral"/> class.
        /// </summary>
        /// <param name="value">Literal value.</param>
        [SerializationConstructor]
        public IntLiteral(int value) : base(value)
        {
        }
    }
}
