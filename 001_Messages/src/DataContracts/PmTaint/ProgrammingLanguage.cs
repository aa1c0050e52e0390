using System;

namespace Messages.DataContracts.PmTaint
{
    /// <summary>
    ///     ЗАПРЕЩЕНО ДОБАВЛЯТЬ НОВЫЙ ЯЗЫК В ПОСЛЕДНЮЮ ПОЗИЦИЮ.
    /// </summary>
    public enum ProgrammingLanguage
    {
        /// <summary>
        /// None is 200, not 0, so default(ProgrammingLanguage) is DotNet. An unset language must be
        /// set to None explicitly.
        /// </summary>
        None = 200,
        DotNet = 0,
        Php = 1,
        Java = 2,
        Html = 3,
        JavaScript = 4,
        All = 5,
        SandBox = 6,

        [Obsolete]
        Binary = 7,

        PlSql = 8,
        TSql = 9,
        /// <summary>
        /// Не используется в эвристике, так как после переноса на computation graph мы потеряли кейс со вставками в конце UDF для Oracle (в некоторых случаях.)
        /// </summary>
        MySql = 15,
        /// <summary>
        /// Numbers are explicit, so declaration order (Aspx after MySql) has no effect.
        /// </summary>
        Aspx = 10,

        C = 11,
        CPlusPlus = 12,
        ObjectiveC = 13,
        Swift = 14,

        Python = 16,

        CSharp = 17,

        VB = 18,

        Go = 19,
        Kotlin = 20,
        TypeScript = 21,
        Ruby = 22,
        JsaNet = 23,
        Solidity = 24
    }

    /// <summary>
    ///     ЗАПРЕЩЕНО ДОБАВЛЯТЬ НОВЫЙ ЯЗЫК В ПОСЛЕДНЮЮ ПОЗИЦИЮ.
    /// </summary>
    [Flags]
    public enum ProgrammingLanguages
    {
        /// <summary>
        /// Not Defined
        /// </summary>
        None = 0,
        /// <summary>
        /// Each flag is 1 shifted by the matching ProgrammingLanguage number, for example Python 16
        /// gives 65536 and VB 18 gives 262144. There is no flag for All (5), so bit 5 is unused.
        /// None is 0 here, not 200.
        /// </summary>
        VB = 1 << 18, 
        DotNet = 1 << 0,
        CSharp = 1 << 17,
        Php = 1 << 1,
        Java = 1 << 2,
        Html = 1 << 3,
        JavaScript = 1 << 4,
        SandBox = 1 << 6,

        [Obsolete]
        Binary = 1 << 7,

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
        JsaNet = 1 << 23,
        Solidity = 1 << 24
    }
}
