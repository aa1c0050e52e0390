using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A smart-contract finding reported by the auto-audit core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueSlitherDto : IssueBaseDto
    {
        public IssueSlitherDto()
            : base(IssueType.Slither) { }
    }
}
