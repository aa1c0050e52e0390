using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;
using Messages.DataContracts.Issue.Rvp.Expressions;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Represents operation without arguments.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public class NullaryOperation : RvpExpressionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullaryOperation"/> class.
        /// </summary>
        /// <param name="operation">Operator.</param>
        [SerializationConstructor]
        public NullaryOperation(NullaryOperationType operation)
        {
            Operation = operation;
        }

        /// <summary>
        /// Gets operator.
        /// </summary>
        [Key("operation")]
        public NullaryOperationType Operation { get; }

        /// <summary>
        /// Two instances are equal when their operator is equal.
        /// </summary>
        public override bool Equals(object obj) => obj is NullaryOperation other && Operation == other.Operation;
        /// <summary>
        /// Depends only on the operator, seeded with 9001.
        /// </summary>
        public override int GetHashCode() => (int) new HashCode(9001).Add((int) Operation);
    }
}
