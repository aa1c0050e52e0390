/*
 * Byte codes of expression kinds. The top bit (0x80) alone tells an operation from a literal. With
 * no access modifier, this enum is internal to its assembly.
 */
namespace Messages.DataContracts.Issue.Rvp
{
    enum RvpExpressionType : byte
    {
        /******************************************/
        /******** LITERALS (0x00 - 0x7F) **********/
        /******************************************/
        Unknown = 0x00,
        NullLiteral = 0x01,
        BoolLiteral = 0x02,
        IntLiteral = 0x03,
        FloatingPointLiteral = 0x04,
        StringLiteral = 0x05,

        /******************************************/
        /******** OPERATIONS (0x80 - 0xFF) ********/
        /******************************************/
        NullaryOperation = 0x80,
        UnaryOperation = 0x81,
        BinaryOperation = 0x82,
        TernaryOperation = 0x83
    }
}
