using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A vulnerability reported by the black-box scanner.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueBlackBoxDto : IssueBaseDto
    {
        public IssueBlackBoxDto()
            : base(IssueType.BlackBox) { }
    }
}
