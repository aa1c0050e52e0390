/*
 * Maps rows that count issues for a scan result, each tagged with issue class, type, level,
 * approval state and suppression flag, to the IssueStatistic contract and back. Reads can use the
 * expression inside a LinqToDB query or its compiled delegate on rows already loaded. Writes use
 * ToDbConverter.
 */
using System;
using System.Linq.Expressions;
using LinqToDB.Mapping;
using Messages.DataContracts;
using Repository.Sql.EntitySource;

namespace Repository.Sql
{
    namespace DbModel
    {
        [Table(Name = "IssueStatisticEntity")]
        internal sealed class DbIssueStatisticEntity
        {
            /// <summary>
            /// Id, ScanResultId, Class, Type and Level go through the IssueStatistic constructor,
            /// and State, IsSuppressed and Count are set afterwards by the initializer. As an
            /// expression tree, this projection can be translated by LinqToDB inside a query.
            /// </summary>
            public static readonly Expression<Func<DbIssueStatisticEntity, IssueStatistic>> FromDbExpression = (x) => new IssueStatistic(x.Id, x.ScanResultId, x.Class, x.Type, x.Level)
            {
                State = x.State,
                IsSuppressed = x.IsSuppressed,
                Count = x.Count,
            };

            /// <summary>
            /// Compiled once when the type is initialized, so each in-memory conversion reuses the
            /// same delegate instead of rebuilding it.
            /// </summary>
            public static readonly Func<DbIssueStatisticEntity, IssueStatistic> FromDbConverter = FromDbExpression.Compile();

            [PrimaryKey]
            public Guid Id { get; set; }

            [Column]
            public Guid ScanResultId { get; set; }

            [Column]
            public Messages.DataContracts.Enums.IssueType Class { get; set; }

            [Column]
            public string Type { get; set; }

            [Column]
            public AI.Domain.Issue.IssueLevel Level { get; set; }

            [Column]
            public Messages.DataContracts.Enums.IssueApprovalState State { get; set; }

            [Column]
            public bool IsSuppressed { get; set; }

            [Column]
            public int Count { get; set; }

            public static void InitModel(EntityMappingBuilder<DbIssueStatisticEntity> builder)
            {
            }

            /// <summary>
            /// The Count column holds an int, so x.Count is converted with an explicit cast before
            /// it is stored.
            /// </summary>
            public static DbIssueStatisticEntity ToDbConverter(IssueStatistic x) => new DbIssueStatisticEntity
            {
                Id = x.Id,
                ScanResultId = x.ScanResultId,
                Class = x.Class,
                Type = x.Type,
                Level = x.Level,
                State = x.State,
                IsSuppressed = x.IsSuppressed,
                Count = (int)x.Count
            };
        }
    }
}
