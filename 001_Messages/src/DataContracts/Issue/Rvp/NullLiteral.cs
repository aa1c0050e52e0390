using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents null literal.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public sealed class NullLiteral : Literal<object> 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullLiteral"/> class.
        /// </summary>
        [SerializationConstructor]
        public NullLiteral() : base(null)
        {
        }

        /// <summary>
        /// Singleton <see cref="NullLiteral"/> instance.
        /// </summary>
        public static readonly NullLiteral Instance = new NullLiteral();
    }
}
