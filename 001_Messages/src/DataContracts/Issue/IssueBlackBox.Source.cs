using MessagePack;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// Where in the running site the black-box scanner found the issue (the SQL store keeps it in a
    /// column of its own).
    /// </summary>
    public sealed partial class IssueBlackBox
    {
        [Key("source")]
        public string Source { get; set; }
    }
}
