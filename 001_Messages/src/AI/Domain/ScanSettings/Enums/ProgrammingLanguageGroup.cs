namespace AI.Domain.ScanSettings.Enums
{
    /// <summary>
    /// Normalized language groups. C and C++ form one group, and so do the SQL dialects; the
    /// other spellings the code uses for a group stand for the same value.
    /// </summary>
    public enum ProgrammingLanguageGroup
    {
        None = 0,
        Java,
        CSharp,
        VB,
        Php,
        JavaScript,
        Python,
        ObjectiveC,
        Swift,
        C,
        SQL,
        Go,
        Kotlin,
        Ruby,
        Solidity,

        PHP = Php,
        VBaspnet = VB,
        CPlusPlus = C,
        CAndCPlusPlus = C,
        Sql = SQL,
        DataBaseSql = SQL,
    }
}
