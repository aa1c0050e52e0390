using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A third-party component signature reported by a core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueFingerprintScaDto : IssueBaseDto
    {
        public IssueFingerprintScaDto()
            : base(IssueType.FingerprintSca) { }
    }
}
