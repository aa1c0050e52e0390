using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A weakness at one place in the code, with no data flow to it.
    /// </summary>
    [MessagePackObject]
    public sealed class IssueWeakness : IssueStaticBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueWeakness(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        public IssueWeakness()
            : base(IssueType.Weakness) { }
    }
}
