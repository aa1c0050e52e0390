using MessagePack;
using Messages.DataContracts.PmTaint;

namespace Messages.AI2.PmItems
{
    /// <summary>
    /// A pattern-matching rule as the scan parameters hand it to the core: the rule's key, its
    /// data in the given format, the files it applies to and their languages.
    /// </summary>
    [MessagePackObject]
    public sealed class PmRuleInfo
    {
        [Key("Key")]
        public string Key { get; set; }

        [Key("Data")]
        public string Data { get; set; }

        [Key("DataFormat")]
        public DataFormat DataFormat { get; set; }

        [Key("FilenameWildcard")]
        public string FilenameWildcard { get; set; }

        [Key("ProgrammingLanguages")]
        public ProgrammingLanguages ProgrammingLanguages { get; set; }
    }
}
