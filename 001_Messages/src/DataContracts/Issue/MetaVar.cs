using MessagePack;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A variable of a pattern rule and the code it matched.
    /// </summary>
    [MessagePackObject]
    public sealed class MetaVar
    {
        [Key("name")]
        public string Name { get; set; }

        [Key("value")]
        public string Value { get; set; }

        [Key("beginLine")]
        public int BeginLine { get; set; }

        [Key("beginColumn")]
        public int BeginColumn { get; set; }

        [Key("endLine")]
        public int EndLine { get; set; }

        [Key("endColumn")]
        public int EndColumn { get; set; }
    }
}
