using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents operation with one argument.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public class UnaryOperation : RvpExpressionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnaryOperation"/> class.
        /// </summary>
        /// <param name="operation">Unary operator.</param>
        /// <param name="argument">Operand.</param>
        [SerializationConstructor]
        public UnaryOperation(UnaryOperationType operation, IRvpExpression argument)
        {
            Operation = operation;
            Argument = argument;
        }

        /// <summary>
        /// Gets unary operator.
        /// </summary>
        [Key("operation")]
        public UnaryOperationType Operation { get; }

        /// <summary>
        /// Gets argument.
        /// </summary>
        [Key("argument")]
        public IRvpExpression Argument { get; }

        public override bool Equals(object obj)
        {
            // Equal when both the operator and the argument are equal.
            return obj is UnaryOperation other &&
                   Operation == other.Operation &&
                   Equals(Argument, other.Argument);
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode(73589);
            hashCode = hashCode.Add((int) Operation);
            hashCode = hashCode.Add(Argument);
            return hashCode;
        }
    }
}
