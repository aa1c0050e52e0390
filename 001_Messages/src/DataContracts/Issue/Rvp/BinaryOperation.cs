using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;
using Messages.DataContracts.Issue.Rvp.Expressions;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents operation with two arguments.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public class BinaryOperation : RvpExpressionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryOperation"/> class.
        /// </summary>
        /// <param name="operation">Binary operator.</param>
        /// <param name="argument1">First operand.</param>
        /// <param name="argument2">Second operand.</param>
        [SerializationConstructor]
        public BinaryOperation(BinaryOperationType operation, IRvpExpression argument1, IRvpExpression argument2)
        {
            Operation = operation;
            Argument1 = argument1;
            Argument2 = argument2;
        }

        /// <summary>
        /// Gets binary operator.
        /// </summary>
        [Key("operation")]
        public BinaryOperationType Operation { get; }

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

        public override bool Equals(object obj)
        {
            // Equal only when both are BinaryOperation with the same operator.
            if (!(obj is BinaryOperation other) || (Operation != other.Operation))
            {
                return false;
            }

            // LogicalOr and LogicalAnd are compared as commutative, so a OR b equals b OR a.
            if (other.Operation == BinaryOperationType.LogicalOr || other.Operation == BinaryOperationType.LogicalAnd)
            {
                return Equals(Argument1, other.Argument1) && Equals(Argument2, other.Argument2)
                    || Equals(Argument2, other.Argument1) && Equals(Argument1, other.Argument2);
            }

            return Equals(Argument1, other.Argument1) && Equals(Argument2, other.Argument2);
        }

        /// <summary>
        /// Hashes the arguments in order, except for LogicalOr and LogicalAnd, whose arguments are
        /// hashed independently of order so that a OR b and b OR a hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode(100853);
            hashCode = hashCode.Add((int) Operation);
            if (Operation == BinaryOperationType.LogicalOr || Operation == BinaryOperationType.LogicalAnd)
            {
                hashCode = hashCode.Add((Argument1?.GetHashCode() ?? 0) ^ (Argument2?.GetHashCode() ?? 0));
                return hashCode;
            }

            hashCode = hashCode.Add(Argument1);
            hashCode = hashCode.Add(Argument2);
            return hashCode;
        }
    }
}
