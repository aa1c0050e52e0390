using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.AI3.Issue
{
    /// <summary>
    /// A weakness reported by a core.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueWeaknessDto : IssueBaseDto
    {
        public IssueWeaknessDto()
            : base(IssueType.Weakness) { }
    }
}
