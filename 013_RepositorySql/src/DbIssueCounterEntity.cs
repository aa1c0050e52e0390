/*
 * Maps a counter row for each pair of project and issue, with no conversion to a contract type.
 */
using Repository.Sql.EntitySource;
using LinqToDB.Mapping;
using System;

namespace Repository.Sql
{
    namespace DbModel
    {
        [Table(Name = "IssueCounterEntity")]
        internal sealed class DbIssueCounterEntity
        {
            [Column]
            public Guid ProjectId { get; set; }

            [Column]
            public Guid IssueId { get; set; }

            [Column]
            public long Counter { get; set; }

            public static void InitModel(EntityMappingBuilder<DbIssueCounterEntity> builder)
            {
                // The key is composite, so it is declared through the builder instead of with
                // attributes. There is one row for each ProjectId and IssueId pair.
                builder.HasPrimaryKey(e => new { e.ProjectId, e.IssueId });
            }
        }
    }
}
