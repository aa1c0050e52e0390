using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts
{
    /// <summary>
    /// A ticket in an issue tracker linked to a finding: the ticket's id and the tracker
    /// connection it was made through. TrackerType ("trackerType") picks the concrete class when
    /// the link is read back.
    /// </summary>
    [MessagePackObject]
    [MessagePackFormatter(typeof(TicketLinkFormatter))]
    [JsonConverter(typeof(TicketLinkConverter))]
    public abstract class TicketLink
    {
        protected TicketLink(TrackerType trackerType)
        {
            TrackerType = trackerType;
        }

        [Key("trackerType")]
        [JsonProperty("trackerType")]
        public TrackerType TrackerType { get; set; }

        [Key("ticketId")]
        [JsonProperty("ticketId")]
        public string TicketId { get; set; }

        [Key("connectionId")]
        [JsonProperty("connectionId")]
        public Guid ConnectionId { get; set; }
    }

    [MessagePackObject]
    public sealed class JiraTicketLink : TicketLink
    {
        public JiraTicketLink() : base(TrackerType.Jira) { }
    }

    [MessagePackObject]
    public sealed class TfsTicketLink : TicketLink
    {
        public TfsTicketLink() : base(TrackerType.Tfs) { }
    }

    [MessagePackObject]
    public sealed class YoutrackTicketLink : TicketLink
    {
        public YoutrackTicketLink() : base(TrackerType.Youtrack) { }
    }
}
