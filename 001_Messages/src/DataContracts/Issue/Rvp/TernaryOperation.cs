using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents operation with three arguments.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public class TernaryOperation : RvpExpressionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TernaryOperation"/> class.
        /// </summary>
        /// <param name="operation">Ternary operator.</param>
        /// <param name="argument1">First operand.</param>
        /// <param name="argument2">Second operand.</param>
        /// <param name="argument3">Third operand.</param>
        [SerializationConstructor]
        public TernaryOperation(TernaryOperationType operation, IRvpExpression argument1, IRvpExpression argument2, IRvpExpression argument3)
        {
            Operation = operation;
            Argument1 = argument1;
            Argument2 = argument2;
            Argument3 = argument3;
        }

        /// <summary>
        /// Gets ternary operator.
        /// </summary>
        [Key("operation")]
        public TernaryOperationType Operation { get; }

        /// <summary>
        /// Gets first argument.
        /// </summary>
        [Key("argument1")]
        public IRvpExpression Argument1 { get; }

        /// <summary>
        /// Gets second argument.
        /// </summary>
        [Key("argument2")]
        public IRvpExpression Argument2 { get; }

        /// <summary>
        /// Gets third argument.
        /// </summary>
        [Key("argument3")]
        public IRvpExpression Argument3 { get; }

        public override bool Equals(object obj)
        {
            // All three arguments are compared in order; no operand is treated as commutative.
            return obj is TernaryOperation other &&
                   Operation == other.Operation &&
                   Equals(Argument1, other.Argument1) &&
                   Equals(Argument2, other.Argument2) &&
                   Equals(Argument3, other.Argument3);
        }

        /// <summary>
        /// Order-sensitive, which matches Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode(31391);
            hashCode = hashCode.Add((int) Operation);
            hashCode = hashCode.Add(Argument1);
            hashCode = hashCode.Add(Argument2);
            hashCode = hashCode.Add(Argument3);
            return hashCode;
        }
    }
}
