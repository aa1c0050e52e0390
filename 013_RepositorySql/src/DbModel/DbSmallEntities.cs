/*
 * Maps small PostgreSQL tables for linq2db: attributes name each table, its key and its columns,
 * and every class has an empty static InitModel receiving an EntityMappingBuilder, so the
 * attributes alone carry the mapping. Some classes add converters to a contract type: a
 * FromDbExpression expression tree that linq2db can translate inside a query projection, a
 * FromDbConverter method for rows already read, and a ToDbConverter that builds a row for writing.
 * Columns typed BinaryJson hold JSON text that is passed through unchanged.
 */
using System.Linq.Expressions;
using AI.Enterprise.Contracts;
using AI.Enterprise.IssueTracker.Entities;
using AI.Mailing.Repository.Contracts;
using LinqToDB;
using LinqToDB.Mapping;

namespace Repository.Sql.DbModel
{
    /// <summary>
    /// The one row of custom Yara rules; every save replaces the row with the default (empty) Id.
    /// </summary>
    [Table(Name = "YaraRulesEntity")]
    internal sealed class DbYaraRulesEntity
    {
        [PrimaryKey] public Guid Id { get; set; }
        /// <summary>
        /// The whole rule set is held as one string in a single column.
        /// </summary>
        [Column] public string Rules { get; set; }

        public static void InitModel(EntityMappingBuilder<DbYaraRulesEntity> builder)
        {
        }
    }

    [Table(Name = "MailProfileEntity")]
    internal sealed class DbMailProfileEntity
    {
        [PrimaryKey] public Guid Id { get; set; }
        [Column] public string Name { get; set; }
        [Column(DataType = DataType.BinaryJson)] public string Data { get; set; }

        /// <summary>
        /// Kept as an expression tree rather than a delegate, so a Select can turn it into a column
        /// list in SQL; the three fields are copied one to one.
        /// </summary>
        public static readonly Expression<Func<DbMailProfileEntity, MailProfile>> FromDbExpression =
            x => new MailProfile { Id = x.Id, Name = x.Name, Data = x.Data };

        public static void InitModel(EntityMappingBuilder<DbMailProfileEntity> builder)
        {
        }

        /// <summary>
        /// The reverse copy; Data goes back as the same JSON string, unchecked here.
        /// </summary>
        public static DbMailProfileEntity ToDbConverter(MailProfile x) =>
            new DbMailProfileEntity { Id = x.Id, Name = x.Name, Data = x.Data };
    }

    /// <summary>
    /// The issue type keys found in one scan result.
    /// </summary>
    [Table(Name = "IssueTypeKeyStatisticEntity")]
    internal sealed class DbIssueTypeKeyStatisticEntity
    {
        /// <summary>
        /// ScanResultId is the key, so a scan result has at most one row of keys.
        /// </summary>
        [PrimaryKey] public Guid ScanResultId { get; set; }
        /// <summary>
        /// A string array, which maps to a PostgreSQL array column.
        /// </summary>
        [Column] public string[] IssueTypeKeys { get; set; }

        public static void InitModel(EntityMappingBuilder<DbIssueTypeKeyStatisticEntity> builder)
        {
        }
    }

    [Table(Name = "IssueTrackerIntegrationSettingsEntity")]
    internal sealed class DbIssueTrackerIntegrationSettingsEntity
    {
        [PrimaryKey] public Guid Id { get; set; }
        [Column] public Guid ProjectId { get; set; }
        [Column] public Guid? TriggerId { get; set; }
        [Column] public Guid ConnectionId { get; set; }
        [Column(DataType = DataType.BinaryJson)] public string Data { get; set; }

        public static void InitModel(EntityMappingBuilder<DbIssueTrackerIntegrationSettingsEntity> builder)
        {
        }

        /// <summary>
        /// The instance form forwards to the static one, so callers can convert either a single row
        /// or, by method group, a sequence.
        /// </summary>
        public IssueTrackerIntegrationSettings FromDbConverter() => FromDbConverter(this);

        /// <summary>
        /// A plain method, not an expression, so it runs on rows already read into memory.
        /// </summary>
        public static IssueTrackerIntegrationSettings FromDbConverter(DbIssueTrackerIntegrationSettingsEntity x) => new()
        {
            Id = x.Id,
            ProjectId = x.ProjectId,
            TriggerId = x.TriggerId,
            ConnectionId = x.ConnectionId,
            Data = x.Data
        };

        /// <summary>
        /// Copies the same five fields as FromDbConverter, so a round trip keeps TriggerId null for
        /// a default integration.
        /// </summary>
        public static DbIssueTrackerIntegrationSettingsEntity ToDbConverter(IssueTrackerIntegrationSettings x) => new()
        {
            Id = x.Id,
            ProjectId = x.ProjectId,
            TriggerId = x.TriggerId,
            ConnectionId = x.ConnectionId,
            Data = x.Data
        };
    }

    /// <summary>
    /// Report options of one user or one access token; no key, as each owner has at most one row.
    /// </summary>
    [Table(Name = "UserReportParametersEntity")]
    internal sealed class DbUserReportParametersEntity
    {
        /// <summary>
        /// No key is declared; a row is found by UserId or AccessTokenId, one of which is null.
        /// </summary>
        [Column] public Guid? UserId { get; set; }
        [Column] public Guid? AccessTokenId { get; set; }
        [Column] public Messages.DataContracts.Report.ReportFormatType FormatType { get; set; }
        [Column] public bool IncludeGlossary { get; set; }
        [Column] public bool UseFilters { get; set; }
        [Column] public Guid ReportTemplateId { get; set; }
        [Column] public string SaveAsPath { get; set; }
        [Column] public bool IncludeDFD { get; set; }

        /// <summary>
        /// Expression tree for use inside queries; ToDbConverter below copies the same eight fields
        /// back.
        /// </summary>
        public static readonly Expression<Func<DbUserReportParametersEntity, UserReportParametersEntity>> FromDbExpression =
            x => new UserReportParametersEntity
            {
                UserId = x.UserId,
                AccessTokenId = x.AccessTokenId,
                FormatType = x.FormatType,
                IncludeGlossary = x.IncludeGlossary,
                UseFilters = x.UseFilters,
                ReportTemplateId = x.ReportTemplateId,
                SaveAsPath = x.SaveAsPath,
                IncludeDFD = x.IncludeDFD
            };

        public static void InitModel(EntityMappingBuilder<DbUserReportParametersEntity> builder)
        {
        }

        public static DbUserReportParametersEntity ToDbConverter(UserReportParametersEntity x) => new()
        {
            UserId = x.UserId,
            AccessTokenId = x.AccessTokenId,
            FormatType = x.FormatType,
            IncludeGlossary = x.IncludeGlossary,
            UseFilters = x.UseFilters,
            ReportTemplateId = x.ReportTemplateId,
            SaveAsPath = x.SaveAsPath,
            IncludeDFD = x.IncludeDFD
        };
    }

    /// <summary>
    /// A connection to an issue tracker; the repositories only look connections up by Id.
    /// </summary>
    [Table(Name = "IssueTrackerConnectionEntity")]
    internal sealed class DbIssueTrackerConnectionEntity
    {
        /// <summary>
        /// Only Id is mapped, so queries through this class can read or compare nothing else.
        /// </summary>
        [PrimaryKey] public Guid Id { get; set; }

        public static void InitModel(EntityMappingBuilder<DbIssueTrackerConnectionEntity> builder)
        {
        }
    }

    /// <summary>
    /// Declared by the context but not queried by any repository.
    /// </summary>
    [Table(Name = "LockEntity")]
    internal sealed class DbLockEntity
    {
        /// <summary>
        /// Unlike the other tables here, this key is a string.
        /// </summary>
        [PrimaryKey] public string Id { get; set; }

        public static void InitModel(EntityMappingBuilder<DbLockEntity> builder)
        {
        }
    }

    /// <summary>
    /// Declared by the context but not queried by any repository.
    /// </summary>
    [Table(Name = "VulnerabilityInfoEntity")]
    internal sealed class DbVulnerabilityInfoEntity
    {
        [PrimaryKey] public Guid Id { get; set; }

        public static void InitModel(EntityMappingBuilder<DbVulnerabilityInfoEntity> builder)
        {
        }
    }

    /// <summary>
    /// Declared by the context but not queried by any repository.
    /// </summary>
    [Table(Name = "VulnerabilityInfoHistoryEntity")]
    internal sealed class DbVulnerabilityInfoHistoryEntity
    {
        [PrimaryKey] public Guid Id { get; set; }

        public static void InitModel(EntityMappingBuilder<DbVulnerabilityInfoHistoryEntity> builder)
        {
        }
    }
}
