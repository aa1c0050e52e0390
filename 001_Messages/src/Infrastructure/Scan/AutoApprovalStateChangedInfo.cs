/*
 * Immutable MessagePack struct carrying a collection of issue ids under key 0. The collection is
 * stored as given, not copied.
 */
using System;
using System.Collections.Generic;
namespace Messages.Infrastructure.Scan
{
    [MessagePack.MessagePackObject]
    public readonly struct AutoApprovalStateChangedInfo
    {
        [MessagePack.Key(0)]
        public readonly IReadOnlyCollection<Guid> IssueIds;
        public AutoApprovalStateChangedInfo(IReadOnlyCollection<Guid> issueIds)
        {
            IssueIds = issueIds;
        }
    }
}
