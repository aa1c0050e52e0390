using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A component signature reported by a core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueFingerprintDto : IssueBaseDto
    {
        public IssueFingerprintDto()
            : base(IssueType.Fingerprint) { }
    }
}
