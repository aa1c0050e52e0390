/*
 * Exposes the mapped database tables as properties of one LinqToDB connection that always uses the
 * PostgreSQL 9.5 provider. A static constructor registers each entity type once in the shared
 * default mapping schema. It does this by handing each entity's InitModel a fluent builder that
 * adds configuration on top of the entity's attributes. Each instance can then carry a retry
 * policy and trace logging, both set up in the constructor only when the caller passes them.
 */
namespace Repository.Sql.DbModel
{
	using System.Linq;
	using LinqToDB;
	using LinqToDB.Mapping;
	using Microsoft.Extensions.Logging;

	internal sealed class Context : LinqToDB.Data.DataConnection
	{
		/// <summary>
		/// GetTable runs on every access of the property and only starts a query expression. No SQL
		/// is sent until the query built on it is enumerated or executed.
		/// </summary>
		public ITable<DbProjectEntity> Projects => this.GetTable<DbProjectEntity>();
		/// <summary>
		/// The temp and non-temp views pass the Projects table through the filters in Queries.
		/// Callers can then add further operators to a query that is already filtered, without
		/// repeating the condition.
		/// </summary>
		public IQueryable<DbProjectEntity> NotTempProjects => Queries.WhereNotTemp(this.Projects);
		public IQueryable<DbProjectEntity> TempProjects => Queries.WhereTemp(this.Projects);

		public ITable<DbSettingsEntity> Settings => this.GetTable<DbSettingsEntity>();
		public ITable<DbIssueMetadataEntity> IssueMetadatas => this.GetTable<DbIssueMetadataEntity>();
		public ITable<DbIssueDescriptionEntity> IssueDescriptions => this.GetTable<DbIssueDescriptionEntity>();
		public ITable<DbSastRulesEntity> SastRules => this.GetTable<DbSastRulesEntity>();
		public ITable<DbYaraRulesEntity> YaraRules => this.GetTable<DbYaraRulesEntity>();
		public ITable<DbScanResultEntity> ScanResults => this.GetTable<DbScanResultEntity>();
		public ITable<DbScanResultStatisticEntity> ScanResultStatistics => this.GetTable<DbScanResultStatisticEntity>();
		public ITable<DbScanResultProgressEntity> ScanResultProgresses => this.GetTable<DbScanResultProgressEntity>();
		public ITable<DbVfsEntity> VfsEntities => this.GetTable<DbVfsEntity>();
		public ITable<DbVfsNodeEntity> VfsNodeEntities => this.GetTable<DbVfsNodeEntity>();
		public ITable<DbIssueStatisticEntity> IssueStatistics => this.GetTable<DbIssueStatisticEntity>();
		public ITable<DbMailProfileEntity> MailProfiles => this.GetTable<DbMailProfileEntity>();
		public ITable<DbReportTemplateEntity> ReportTemplates => this.GetTable<DbReportTemplateEntity>();
		public ITable<DbGlobalSettingsEntity> GlobalSettings => this.GetTable<DbGlobalSettingsEntity>();
		public ITable<DbPmPatternEntity> PmPatterns => this.GetTable<DbPmPatternEntity>();
		public ITable<DbIssueEntity> Issues => this.GetTable<DbIssueEntity>();
		public ITable<DbIssueCounterEntity> IssueCounters => this.GetTable<DbIssueCounterEntity>();
		public ITable<DbScanErrorEntity> ScanErrors => this.GetTable<DbScanErrorEntity>();
		public ITable<DbDiscardedHashEntity> DiscardedHashes => this.GetTable<DbDiscardedHashEntity>();
		public ITable<DbScanRelatedFilesEntity> ScanRelatedFiles => this.GetTable<DbScanRelatedFilesEntity>();
		public ITable<DbIssueTypeKeyStatisticEntity> IssueTypeKeyStatistics => this.GetTable<DbIssueTypeKeyStatisticEntity>();
		public ITable<DbPoliciesRulesEntity> PoliciesRules => this.GetTable<DbPoliciesRulesEntity>();
		public ITable<DbIssueTrackerIntegrationSettingsEntity> IssueTrackerIntegrationSettings => this.GetTable<DbIssueTrackerIntegrationSettingsEntity>();
		public ITable<DbTicketLinkEntity> TicketLinks => this.GetTable<DbTicketLinkEntity>();
		public ITable<DbUserReportParametersEntity> UserReportParameters => this.GetTable<DbUserReportParametersEntity>();
		public ITable<DbScanAgentEntity> ScanAgents => this.GetTable<DbScanAgentEntity>();
		public ITable<DbScanQueueEntity> ScanQueueItems => this.GetTable<DbScanQueueEntity>();
		public ITable<DbProjectChangeHistoryEntity> ProjectChangeHistory => this.GetTable<DbProjectChangeHistoryEntity>();
		public ITable<DbUserProjectSettingsEntity> UserProjectSettings => this.GetTable<DbUserProjectSettingsEntity>();
		public ITable<DbVulnerabilityInfoEntity> VulnerabilityInfos => this.GetTable<DbVulnerabilityInfoEntity>();
		public ITable<DbVulnerabilityInfoHistoryEntity> VulnerabilityInfoHistories => this.GetTable<DbVulnerabilityInfoHistoryEntity>();
		public ITable<DbAccessTokenEntity> AccessTokens => this.GetTable<DbAccessTokenEntity>();

		public ITable<DbAuthProviderEntity> AuthProviders => this.GetTable<DbAuthProviderEntity>();
		public ITable<DbGlobalMemberEntity> GlobalMembers => this.GetTable<DbGlobalMemberEntity>();
		public ITable<DbUserEntity> Users => this.GetTable<DbUserEntity>();
		public ITable<DbRoleEntity> Roles => this.GetTable<DbRoleEntity>();
		public ITable<DbProjectMemberEntity> ProjectMembers => this.GetTable<DbProjectMemberEntity>();
		public ITable<DbProjectPermissionsEntity> ProjectPermissions => this.GetTable<DbProjectPermissionsEntity>();
		public ITable<DbRoleMappingsEntity> RoleMappings => this.GetTable<DbRoleMappingsEntity>();
		public ITable<DbUserMappingsEntity> UserMappings => this.GetTable<DbUserMappingsEntity>();
		public ITable<DbLockEntity> Locks => this.GetTable<DbLockEntity>();
		public ITable<DbIssueTrackerConnectionEntity> IssueTrackerConnections => this.GetTable<DbIssueTrackerConnectionEntity>();
		/// <summary>
		/// Runs once, before the first Context is created or any static member of it is used, so
		/// every connection sees the finished mapping. Adding a table means adding both a property
		/// above and an InitModel line here. An entity left out here keeps only its attribute
		/// mapping.
		/// </summary>
		static Context()
		{
			// The builder writes into MappingSchema.Default, the schema that LinqToDB connections
			// share by default, rather than into a schema private to Context.
			var builder = new FluentMappingBuilder(MappingSchema.Default);
			// Some InitModel methods are empty, including those for access tokens, auth providers
			// and discarded hashes. Those types are mapped by their attributes alone.
			DbProjectEntity.InitModel(builder.Entity<DbProjectEntity>());
			DbSettingsEntity.InitModel(builder.Entity<DbSettingsEntity>());
			DbIssueMetadataEntity.InitModel(builder.Entity<DbIssueMetadataEntity>());
			DbIssueDescriptionEntity.InitModel(builder.Entity<DbIssueDescriptionEntity>());
			DbSastRulesEntity.InitModel(builder.Entity<DbSastRulesEntity>());
			DbYaraRulesEntity.InitModel(builder.Entity<DbYaraRulesEntity>());
			DbScanResultEntity.InitModel(builder.Entity<DbScanResultEntity>());
			DbScanResultStatisticEntity.InitModel(builder.Entity<DbScanResultStatisticEntity>());
			DbScanResultProgressEntity.InitModel(builder.Entity<DbScanResultProgressEntity>());
			DbVfsEntity.InitModel(builder.Entity<DbVfsEntity>());
			DbVfsNodeEntity.InitModel(builder.Entity<DbVfsNodeEntity>());
			DbIssueStatisticEntity.InitModel(builder.Entity<DbIssueStatisticEntity>());
			DbMailProfileEntity.InitModel(builder.Entity<DbMailProfileEntity>());
			DbReportTemplateEntity.InitModel(builder.Entity<DbReportTemplateEntity>());
			DbGlobalSettingsEntity.InitModel(builder.Entity<DbGlobalSettingsEntity>());
			DbPmPatternEntity.InitModel(builder.Entity<DbPmPatternEntity>());
			DbIssueEntity.InitModel(builder.Entity<DbIssueEntity>());
			DbIssueCounterEntity.InitModel(builder.Entity<DbIssueCounterEntity>());
			DbScanErrorEntity.InitModel(builder.Entity<DbScanErrorEntity>());
			DbDiscardedHashEntity.InitModel(builder.Entity<DbDiscardedHashEntity>());
			DbScanRelatedFilesEntity.InitModel(builder.Entity<DbScanRelatedFilesEntity>());
			DbIssueTypeKeyStatisticEntity.InitModel(builder.Entity<DbIssueTypeKeyStatisticEntity>());
			DbPoliciesRulesEntity.InitModel(builder.Entity<DbPoliciesRulesEntity>());
			DbIssueTrackerIntegrationSettingsEntity.InitModel(builder.Entity<DbIssueTrackerIntegrationSettingsEntity>());
			DbTicketLinkEntity.InitModel(builder.Entity<DbTicketLinkEntity>());
			DbUserReportParametersEntity.InitModel(builder.Entity<DbUserReportParametersEntity>());
			DbScanAgentEntity.InitModel(builder.Entity<DbScanAgentEntity>());
			DbScanQueueEntity.InitModel(builder.Entity<DbScanQueueEntity>());
			DbProjectChangeHistoryEntity.InitModel(builder.Entity<DbProjectChangeHistoryEntity>());
			DbUserProjectSettingsEntity.InitModel(builder.Entity<DbUserProjectSettingsEntity>());
			DbVulnerabilityInfoEntity.InitModel(builder.Entity<DbVulnerabilityInfoEntity>());
			DbVulnerabilityInfoHistoryEntity.InitModel(builder.Entity<DbVulnerabilityInfoHistoryEntity>());
			DbAccessTokenEntity.InitModel(builder.Entity<DbAccessTokenEntity>());
			DbAuthProviderEntity.InitModel(builder.Entity<DbAuthProviderEntity>());
			DbGlobalMemberEntity.InitModel(builder.Entity<DbGlobalMemberEntity>());
			DbUserEntity.InitModel(builder.Entity<DbUserEntity>());
			DbRoleEntity.InitModel(builder.Entity<DbRoleEntity>());
			DbProjectMemberEntity.InitModel(builder.Entity<DbProjectMemberEntity>());
			DbProjectPermissionsEntity.InitModel(builder.Entity<DbProjectPermissionsEntity>());
			DbRoleMappingsEntity.InitModel(builder.Entity<DbRoleMappingsEntity>());
			DbUserMappingsEntity.InitModel(builder.Entity<DbUserMappingsEntity>());
			DbLockEntity.InitModel(builder.Entity<DbLockEntity>());
			DbIssueTrackerConnectionEntity.InitModel(builder.Entity<DbIssueTrackerConnectionEntity>());
			// Build applies the configuration collected through the entity builders to the schema,
			// so every InitModel call has to come before it.
			builder.Build();
		}
		/// <summary>
		/// The provider name is fixed here, so the SQL dialect does not depend on the connection
		/// string. With both optional arguments omitted, the result is a plain connection with no
		/// retry policy and no tracing.
		/// </summary>
		public Context(string connectionString, Utilities.Common.Reliable.RetrySettings retrySettings = default, Microsoft.Extensions.Logging.ILogger logger = null)
			: base("PostgreSQL.9.5", connectionString)
		{
			// The policy is only assigned when settings are given. LinqToDB uses the RetryPolicy
			// property to re-run failing commands. With null settings, the property keeps its
			// inherited value.
			if (retrySettings is not null)
				this.RetryPolicy = new RetryPolicy(retrySettings);
			if (logger != null)
			{
				// TurnTraceSwitchOn and WriteTraceLine are static members of DataConnection, so
				// they switch tracing on for every connection in the process. The most recently
				// constructed Context that was given a logger decides where all trace output goes.
				TurnTraceSwitchOn(System.Diagnostics.TraceLevel.Info);
				// The category and level arguments are dropped, so every trace message is logged
				// at Debug through the supplied logger, whatever its level.
				WriteTraceLine = (message, category, level) => logger.LogDebug(message);
			}
		}
	}
}
