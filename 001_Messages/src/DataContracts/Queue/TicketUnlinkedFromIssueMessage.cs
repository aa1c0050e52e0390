/*
 * Same fields and key layout as TicketLinkedToIssueMessage: project, scan result and issue ids
 * plus a TicketLink; the short constructor mints a fresh message id.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class TicketUnlinkedFromIssueMessage : BroadcastMessage
    {
        public TicketUnlinkedFromIssueMessage(Guid projectId, Guid scanResultId, Guid issueId, TicketLink ticketLink)
            : this(Guid.NewGuid(),
                   projectId,
                   scanResultId,
                   issueId,
                   ticketLink)
        { }

        /// <summary>
        /// Here too the parameter name link lets Json.NET bind it to the Link property, because
        /// constructor matching ignores case.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public TicketUnlinkedFromIssueMessage(Guid id, Guid projectId, Guid scanResultId, Guid issueId, TicketLink link)
            : base(id)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            IssueId = issueId;
            Link = link;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid ScanResultId { get; }

        [Key(3)]
        public Guid IssueId { get; }

        [Key(4)]
        public TicketLink Link { get; }
    }
}
