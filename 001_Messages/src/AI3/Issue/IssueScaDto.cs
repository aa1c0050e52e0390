using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A third-party component defect reported by a core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueScaDto : IssueBaseDto
    {
        public IssueScaDto()
            : base(IssueType.Sca) { }
    }
}
