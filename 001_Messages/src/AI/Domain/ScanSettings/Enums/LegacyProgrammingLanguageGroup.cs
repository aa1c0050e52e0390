namespace AI.Domain.ScanSettings.Enums
{
    /// <summary>
    /// Language groups as the scan settings and the SAST rules name them (a JSON dictionary key
    /// there). Later revisions of the program name some groups differently; those names stand
    /// for the same value.
    /// </summary>
    public enum LegacyProgrammingLanguageGroup
    {
        None = 0,
        CSharp,
        VBaspnet,
        JsaNet,
        Java,
        JavaScript,
        PHP,
        Python,
        Ruby,
        Go,
        CPlusPlus,
        ObjectiveC,
        Swift,
        Kotlin,
        Solidity,
        DataBaseSql,
        Bash,
        Cypher,
        Julia,
        Perl,
        PowerShell,

        Cs = CSharp,
        WindowsDotNetSourceCode = CSharp,
        VbNet = VBaspnet,
        VbDotNet = VBaspnet,
        Vb = VBaspnet,
        JsaDotNetSourceCode = JsaNet,
        Js = JavaScript,
        Php = PHP,
        Cpp = CPlusPlus,
    }
}
