using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A pattern-rule match reported by a core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssuePygrepDto : IssueBaseDto
    {
        public IssuePygrepDto()
            : base(IssueType.Pygrep) { }
    }
}
