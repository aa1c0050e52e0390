/*
 * Gives each expression kind a string equal to its own identifier through nameof, so the text
 * follows any rename. The ten names match the members of RvpExpressionType one for one. Being
 * internal, this class is visible only inside its assembly.
 */
namespace Messages.AI3.Issue.Rvp
{
    internal static class KnownRvpExpressionDtoTypes
    {
        public const string Unknown = nameof(Unknown); 
        public const string NullLiteral = nameof(NullLiteral);
        public const string BoolLiteral = nameof(BoolLiteral);
        public const string IntLiteral = nameof(IntLiteral);
        public const string FloatingPointLiteral = nameof(FloatingPointLiteral);
        public const string StringLiteral = nameof(StringLiteral);
        public const string NullaryOperation = nameof(NullaryOperation);
        public const string UnaryOperation = nameof(UnaryOperation);
        public const string BinaryOperation = nameof(BinaryOperation);
        public const string TernaryOperation = nameof(TernaryOperation);
    }
}
