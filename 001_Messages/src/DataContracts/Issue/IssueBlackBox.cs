using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A vulnerability the black-box scanner found in the running site; it points at no file.
    /// </summary>
    [MessagePackObject]
    public sealed partial class IssueBlackBox : IssueBase
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssueBlackBox(IssueType issueType, Guid internalId)
            : base(issueType, internalId) { }

        public IssueBlackBox()
            : base(IssueType.BlackBox) { }
    }
}
