using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// A node of a value-restriction expression: a literal or an operation over other nodes. Each
    /// kind is stored under its RvpExpressionType code, in MessagePack as a union and in JSON as
    /// the "type" property.
    /// </summary>
    [Union((int)RvpExpressionType.Unknown, typeof(Unknown))]
    [Union((int)RvpExpressionType.NullLiteral, typeof(NullLiteral))]
    [Union((int)RvpExpressionType.BoolLiteral, typeof(BoolLiteral))]
    [Union((int)RvpExpressionType.IntLiteral, typeof(IntLiteral))]
    [Union((int)RvpExpressionType.FloatingPointLiteral, typeof(FloatingPointLiteral))]
    [Union((int)RvpExpressionType.StringLiteral, typeof(StringLiteral))]
    [Union((int)RvpExpressionType.NullaryOperation, typeof(NullaryOperation))]
    [Union((int)RvpExpressionType.UnaryOperation, typeof(UnaryOperation))]
    [Union((int)RvpExpressionType.BinaryOperation, typeof(BinaryOperation))]
    [Union((int)RvpExpressionType.TernaryOperation, typeof(TernaryOperation))]
    [JsonConverter(typeof(RvpExpressionJsonConverter))]
    public interface IRvpExpression
    {
    }
}
