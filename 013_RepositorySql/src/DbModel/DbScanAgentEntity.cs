/*
 * Maps scan agent rows to and from the domain model. The query side is an expression tree,
 * `FromDbExpression`, and `FromDbConverter` is a delegate compiled from that same tree. Each
 * agent's project name and scan progress come through two optional associations. `ToDbConverter`
 * goes the other way and fills only the stored columns.
 */
using System;
using System.Linq.Expressions;

using AI.Enterprise.Contracts;
using LinqToDB.Mapping;

namespace Repository.Sql.DbModel
{
    [Table(Name = "ScanAgentEntity")]
    internal sealed class DbScanAgentEntity
    {
        [PrimaryKey] public Guid Id { get; set; }
        [Column] public ScanAgentStatusType StatusType { get; set; }
        /// <summary>
        /// Registration time is written on insert and left out of update statements.
        /// </summary>
        [Column(SkipOnUpdate = true)] public DateTime RegisteredDateTime { get; set; }
        [Column] public DateTime LastActiveDateTime { get; set; }
        [Column] public Guid? ScanResultId { get; set; }
        [Column] public Guid? ProjectId { get; set; }

        [Association(ThisKey = nameof(ProjectId), OtherKey = nameof(DbProjectEntity.Id))]
        public DbProjectEntity Project { get; set; }
        /// <summary>
        /// Progress is joined on the agent's scan result id, not on the progress row's own key.
        /// </summary>
        [Association(ThisKey = nameof(ScanResultId), OtherKey = nameof(DbScanResultProgressEntity.ScanResultId))]
        public DbScanResultProgressEntity ScanResultProgress { get; set; }

        public static void InitModel(EntityMappingBuilder<DbScanAgentEntity> builder)
        {
        }

        /// <summary>
        /// Each association is null-checked, so an agent with no project or no scan gets a null
        /// ProjectName or Progress instead of an error.
        /// </summary>
        public static readonly Expression<Func<DbScanAgentEntity, ScanAgentWithProjectEntity>>
            FromDbExpression = x => new()
            {
                Id                  = x.Id,
                AgentName           = x.AgentName,
                ProjectName         = x.Project == null ? null : x.Project.Name,
                ProjectId           = x.ProjectId,
                StatusType          = x.StatusType,
                ScanResultId        = x.ScanResultId,
                RegisteredDateTime  = x.RegisteredDateTime,
                LastActiveDateTime  = x.LastActiveDateTime,
                Progress            = x.ScanResultProgress == null
                    ? null
                    : new(x.ScanResultProgress.Stage, x.ScanResultProgress.SubStage, x.ScanResultProgress.Value)
            };

        /// <summary>
        /// Compiled once per type, for mapping rows that are already loaded.
        /// </summary>
        public static readonly Func<DbScanAgentEntity, ScanAgentWithProjectEntity> FromDbConverter
            = FromDbExpression.Compile();

        /// <summary>
        /// Project name and progress are not copied back, since they come from other tables.
        /// </summary>
        public static DbScanAgentEntity ToDbConverter(ScanAgentEntity x) => new()
        {
            Id                  = x.Id,
            AgentName           = x.AgentName,
            ProjectId           = x.ProjectId,
            StatusType          = x.StatusType,
            ScanResultId        = x.ScanResultId,
            RegisteredDateTime  = x.RegisteredDateTime,
            LastActiveDateTime  = x.LastActiveDateTime
        };

        [Column]
        public string AgentName { get; set; }
    }
}
