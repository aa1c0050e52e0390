/*
 * Declares two language enums: ProgrammingLanguage holds single values, and in
 * PmTaintProgrammingLanguages each flag is 1 << n, where n is that language's number (Java is 2,
 * so its flag is 4).
 */
using System;
using MessagePack;

namespace Messages.DataContracts.PmTaint
{
    public enum ProgrammingLanguage
    {
        /// <summary>
        /// None is 200 rather than 0, so default(ProgrammingLanguage) is DotNet.
        /// </summary>
        None = 200,
        DotNet = 0,
        Php = 1,
        Java = 2,
        Html = 3,
        /// <summary>
        /// JavaScript and All take the implicit values 4 and 5.
        /// </summary>
        JavaScript,
        All,
        SandBox = 6,
        [Obsolete]
        Binary,
        PlSql = 8,
        TSql = 9,
        MySql = 15,
        Aspx = 10,
        C = 11,
        CPlusPlus = 12,
        ObjectiveC = 13,
        Swift = 14,
        Python = 16,
        CSharpWinOnly = 17,
        Go = 19,
        Kotlin = 20,
        TypeScript = 21,
        Ruby = 22,
        CSharpCrossPlatform = 23,
        Solidity = 24
    }

    [Flags]
    public enum PmTaintProgrammingLanguages
    {
        None = 0,
        /// <summary>
        /// CSharp sits at bit 17, the number of CSharpWinOnly; DotNet, All, SandBox and
        /// CSharpCrossPlatform have no flag.
        /// </summary>
        CSharp = 1 << 17,
        Php = 1 << 1,
        Java = 1 << 2,
        Html = 1 << 3,
        JavaScript = 1 << 4,
        PlSql = 1 << 8,
        TSql = 1 << 9,
        MySql = 1 << 15,
        Aspx = 1 << 10,
        C = 1 << 11,
        CPlusPlus = 1 << 12,
        ObjectiveC = 1 << 13,
        Swift = 1 << 14,
        Python = 1 << 16,
        Go = 1 << 19,
        Kotlin = 1 << 20,
        TypeScript = 1 << 21,
        Ruby = 1 << 22,
        Solidity = 1 << 24
    }
}
