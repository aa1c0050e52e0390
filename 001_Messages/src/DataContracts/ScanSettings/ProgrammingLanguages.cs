/*
 * Flag set of the languages a scan covers, combined with bitwise OR; for example, Java | Python is
 * 4 + 65536 = 65540. Bit positions follow the numbers of ProgrammingLanguage, with DotNet at bit
 * 0.
 */
using System;
using MessagePack;

namespace Messages.DataContracts.ScanSettings
{
    [Flags]
    public enum ProgrammingLanguages
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value; test for it with equality
        /// instead.
        /// </summary>
        None             = 0,
        DotNet           = 1 << 0,
        CSharpWinOnly    = 1 << 17,
        Php              = 1 << 1,
        Java             = 1 << 2,
        Html             = 1 << 3,
        JavaScript       = 1 << 4,
        SandBox          = 1 << 6,

        [Obsolete]
        Binary           = 1 << 7,
        PlSql            = 1 << 8,
        TSql             = 1 << 9,
        MySql            = 1 << 15,
        Aspx             = 1 << 10,
        C                = 1 << 11,
        CPlusPlus        = 1 << 12,
        ObjectiveC       = 1 << 13,
        Swift            = 1 << 14,
        Python           = 1 << 16,
        Go               = 1 << 19,
        Kotlin           = 1 << 20,
        TypeScript       = 1 << 21,
        Ruby             = 1 << 22,
        CSharpCrossPlatform = 1 << 23,
        Solidity         = 1 << 24
    }
}
