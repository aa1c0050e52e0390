using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;
using Messages.DataContracts.Issue.Rvp.Expressions;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents expression which cannot be parsed.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public class Unknown : RvpExpressionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Unknown"/> class.
        /// </summary>
        /// <param name="text">Original not-parsed expression text.</param>
        /// <param name="type">Original expression type.</param>
        [SerializationConstructor]
        public Unknown(string text, ExpressionType type)
        {
            Text = text;
            Type = type;
        }

        /// <summary>
        /// Gets original not-parsed expression text.
        /// </summary>
        [Key("text"), JsonConverter(typeof(Serialization.JsonConverters.EscapeNullByteConverter))]
        public string Text { get; }

        /// <summary>
        /// Gets original expression type.
        /// </summary>
        [Key("type")]
        public ExpressionType Type { get; }

        public override bool Equals(object obj)
        {
            // Text is compared ordinally and case-sensitively.
            return obj is Unknown other && Text == other.Text && Type == other.Type;
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode(29027);
            hashCode = hashCode.Add((int)Type);
            // Text is hashed with AddText rather than Add.
            hashCode = hashCode.AddText(Text);
            return hashCode;
        }
    }
}
