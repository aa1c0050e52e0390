using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A configuration finding reported by a core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueConfigurationDto : IssueBaseDto
    {
        public IssueConfigurationDto()
            : base(IssueType.Configuration) { }
    }
}
