/*
 * Stores links between an issue and tickets in external trackers, one row per combination of
 * issue, ticket and connection. The whole TicketLink is serialized into the Data JSON, while the
 * key fields and the tracker type are also kept as columns. When a row is read back, those columns
 * take precedence over the values in the JSON.
 */
using LinqToDB;
using LinqToDB.Mapping;

using Messages.DataContracts;

using Repository.Common.Entities;

using System;

namespace Repository.Sql.DbModel
{
    [Table(Name = "TicketLinkEntity")]
    internal sealed class DbTicketLinkEntity
    {
        [Column]
        public Guid IssueId { get; set; }

        [Column]
        public string TicketId { get; set; }

        [Column]
        public Guid ConnectionId { get; set; }

        [Column]
        public TrackerType TrackerType { get; set; }

        [Column(DataType = DataType.BinaryJson)]
        public string Data { get; set; }

        [Association(ThisKey = nameof(IssueId), OtherKey = nameof(DbIssueEntity.Id))]
        public DbIssueEntity Issue { get; set; }

        /// <summary>
        /// The composite key is declared here rather than through attributes, so the mapping has no
        /// key unless this builder method is applied.
        /// </summary>
        public static void InitModel(EntityMappingBuilder<DbTicketLinkEntity> builder)
        {
            builder.HasPrimaryKey(e => new { e.IssueId, e.TicketId, e.ConnectionId });
        }

        public TicketLink FromDbConverter()
        {
            return FromDbConverter(this);
        }

        public static TicketLink FromDbConverter(DbTicketLinkEntity x)
        {
            var ticketLink = EntitySerializerJson.Deserialize<TicketLink>(x.Data);

            ticketLink.TicketId = x.TicketId;
            ticketLink.ConnectionId = x.ConnectionId;
            ticketLink.TrackerType = x.TrackerType;

            return ticketLink;
        }

        /// <summary>
        /// issueId comes from the caller and becomes one part of the row's composite key.
        /// </summary>
        public static DbTicketLinkEntity ToDbConverter(TicketLink x, Guid issueId)
        {
            return new DbTicketLinkEntity
            {
                Data = EntitySerializerJson.Serialize(x),
                ConnectionId = x.ConnectionId,
                IssueId = issueId,
                TicketId = x.TicketId,
                TrackerType = x.TrackerType
            };
        }
    }
}
