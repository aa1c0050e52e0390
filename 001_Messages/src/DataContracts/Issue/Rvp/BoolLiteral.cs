using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents boolean literal.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public sealed class BoolLiteral : Literal<bool>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoolLiteral"/> class.
        /// </summary>
        /// <param name="value">Literal value.</param>
        [SerializationConstructor]
        public BoolLiteral(bool value) : base(value)
        {
        }

        /// <summary>
        /// 'true' bool literal instance.
        /// </summary>
        public static readonly BoolLiteral True = new BoolLiteral(true);

        /// <summary>
        /// 'false' bool literal instance.
        /// </summary>
        public static readonly BoolLiteral False = new BoolLiteral(false);
    }
}
