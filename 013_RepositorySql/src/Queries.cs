/*
 * Extension methods that build LinqToDB queries over the database entity tables. Filter methods
 * narrow a query by key, key set, scan result, project, chain or flag, and the LoadWith helpers
 * attach associated rows to the same query. All of them return IQueryable, so callers can chain
 * several before anything runs. The Fetch overloads change the element type from database entities
 * to contract types, so they come after the entity-level filters in a chain. IQueryable Fetch
 * overloads project through expressions that become part of the SQL, while IEnumerable overloads
 * run compiled converters in memory on rows already being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Enterprise.Contracts;
using AI.Enterprise.Security.Entities;
using LinqToDB;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Projects;
using Repository.Sql.DbModel;

namespace Repository.Sql
{
	internal static class Queries
	{
		/// <summary>
		/// Applies the converter delegate to each element in memory as the sequence is enumerated;
		/// nothing here is translated to SQL.
		/// </summary>
		public static IEnumerable<IssueBaseMetadata> Fetch(this IEnumerable<DbIssueMetadataEntity> source) =>
			source.Select(DbIssueMetadataEntity.FromDbConverter);

		public static IEnumerable<IssueDescriptionBase> Fetch(this IEnumerable<DbIssueDescriptionEntity> source) =>
			source.Select(DbIssueDescriptionEntity.FromDbConverter);

		/// <summary>
		/// Selecting through an expression tree lets LinqToDB turn the projection into the SELECT
		/// list, so only the mapped columns are read.
		/// </summary>
		public static IQueryable<IssueStatistic> Fetch(this IQueryable<DbIssueStatisticEntity> source) =>
			source.Select(DbIssueStatisticEntity.FromDbExpression);

		public static IQueryable<ScanAgentWithProjectEntity> FetchWithProject(
			this IQueryable<DbScanAgentEntity> query)
		{
			// This projection is also what Fetch below uses, so a change to FromDbExpression
			// affects both methods.
			return query.Select(DbScanAgentEntity.FromDbExpression);
		}

		public static IQueryable<ScanAgentEntity> Fetch(
			this IQueryable<DbScanAgentEntity> query)
		{
			// Only narrows the static element type with Cast; the rows still come from the
			// FetchWithProject projection.
			return query.FetchWithProject().Cast<ScanAgentEntity>();
		}

		public static IEnumerable<ScanResult> Fetch(this IEnumerable<DbScanResultEntity> query)
		{
			// In-memory counterpart of the queryable Fetch overloads: each entity is converted by
			// delegate after it is read.
			return query.Select(DbScanResultEntity.FromDbConverter);
		}

		public static IQueryable<AccessToken> Fetch(this IQueryable<DbAccessTokenEntity> source) =>
			source.Select(DbAccessTokenEntity.FromDbExpression);

		public static IQueryable<AuthProviderEntity> Fetch(this IQueryable<DbAuthProviderEntity> source) =>
			source.Select(DbAuthProviderEntity.FromDbExpression);

		public static IQueryable<GlobalMember> Fetch(this IQueryable<DbGlobalMemberEntity> source) =>
			source.Select(DbGlobalMemberEntity.FromDbExpression);

		public static IQueryable<ProjectMember> Fetch(this IQueryable<DbProjectMemberEntity> source) =>
			source.Select(DbProjectMemberEntity.FromDbExpression);

		public static IQueryable<Project> Fetch(this IQueryable<DbProjectEntity> query)
		{
			return query.Select(DbProjectEntity.FromDbExpression);
		}

		public static IQueryable<UserEntity> Fetch(this IQueryable<DbUserEntity> source) =>
			source.Select(DbUserEntity.FromDbExpression);

		public static IQueryable<Role> Fetch(this IQueryable<DbRoleEntity> source) =>
			source.Select(DbRoleEntity.FromDbExpression);

		public static IQueryable<RoleMappingsEntity> Fetch(this IQueryable<DbRoleMappingsEntity> source) =>
			source.Select(DbRoleMappingsEntity.FromDbExpression);

		public static IQueryable<UserMappingsEntity> Fetch(this IQueryable<DbUserMappingsEntity> source) =>
			source.Select(DbUserMappingsEntity.FromDbExpression);

		public static IQueryable<ProjectPermissions> Fetch(this IQueryable<DbProjectPermissionsEntity> source) =>
			source.Select(DbProjectPermissionsEntity.FromDbExpression);

		public static IQueryable<DbIssueEntity> ById(this IQueryable<DbIssueEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbIssueEntity> ByIds(this IQueryable<DbIssueEntity> query, IReadOnlyCollection<Guid> ids)
		{
			// The captured collection becomes an IN list over its values, so an empty collection
			// matches no rows.
			return query.Where(x => ids.Contains(x.Id));
		}

		public static IQueryable<DbIssueEntity> ByScanResultIds(this IQueryable<DbIssueEntity> query,
			IReadOnlyCollection<Guid> ids)
		{
			// Keeps issues that belong to one of the scan results but drops those also marked old
			// in one of them. For example, with ids {A, B}, an issue with ScanResultId A and
			// IsOldInScanResultId B is dropped, while one with IsOldInScanResultId null or C is
			// kept. The explicit null test keeps rows whose column is NULL, which a NOT IN
			// comparison on its own would not keep.
			return query.Where(x => ids.Contains(x.ScanResultId))
				.Where(x => x.IsOldInScanResultId == null || !ids.Contains(x.IsOldInScanResultId.Value));
		}

		public static IQueryable<DbIssueEntity> ByScanResultId(this IQueryable<DbIssueEntity> query, Guid id)
		{
			return query.Where(x => x.ScanResultId == id);
		}

		public static IQueryable<DbIssueEntity> ByApprovalStates(this IQueryable<DbIssueEntity> query,
			IReadOnlyCollection<IssueApprovalState> states)
		{
			// The states != null condition controls whether the predicate is added, so a null
			// collection returns issues in every approval state instead of filtering on it.
			return query.Where(states != null, x => states.Contains(x.ApprovalState));
		}

		public static IQueryable<DbIssueEntity> WithLinkedTickets(this IQueryable<DbIssueEntity> query)
		{
			// LoadWith fetches the LinkedTickets association in the same query, so the issue
			// entities come back with their tickets already filled.
			return query.LoadWith(x => x.LinkedTickets);
		}

		public static IQueryable<DbMailProfileEntity> ById(this IQueryable<DbMailProfileEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbVfsEntity> ById(this IQueryable<DbVfsEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbVfsEntity> ByScanResultId(this IQueryable<DbVfsEntity> query, Guid id)
		{
			return query.Where(x => x.ScanResultId == id);
		}

		public static IQueryable<DbIssueMetadataEntity> ById(
			this IQueryable<DbIssueMetadataEntity> query, string id, IssueType type)
		{
			// Both the id and the issue type are required. Filtering on the id alone could return
			// one row for each issue type that shares that id.
			return query
				.Where(x => x.Id == id)
				.Where(x => x.IssueType == type);
		}

		public static IQueryable<DbIssueDescriptionEntity> ById(
			this IQueryable<DbIssueDescriptionEntity> query, string id, IssueType type)
		{
			return query
				.Where(x => x.Id == id)
				.Where(x => x.IssueType == type);
		}

		public static IQueryable<DbSettingsEntity> ById(this IQueryable<DbSettingsEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbSettingsEntity> ByIds(
			this IQueryable<DbSettingsEntity> query, IReadOnlyCollection<Guid> ids)
		{
			return query.Where(x => ids.Contains(x.Id));
		}

		public static IQueryable<DbIssueStatisticEntity> ByScanResultId(
			this IQueryable<DbIssueStatisticEntity> query, Guid id)
		{
			return query.Where(x => x.ScanResultId == id);
		}

		public static IQueryable<DbPmPatternEntity> ById(this IQueryable<DbPmPatternEntity> query,
			string id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbVfsNodeEntity> ByScanResultId(this IQueryable<DbVfsNodeEntity> query, Guid id)
		{
			// Filtering goes through the Vfs association, and LoadWith also returns that Vfs with
			// each node.
			return query.LoadWith(x => x.Vfs)
				.Where(x => x.Vfs.ScanResultId == id);
		}

		public static IQueryable<DbVfsNodeEntity> ByVfsId(this IQueryable<DbVfsNodeEntity> query, Guid id)
		{
			// Filters through the Vfs association without loading it, unlike ByScanResultId above.
			return query.Where(x => x.Vfs.Id == id);
		}

		public static IQueryable<DbScanQueueEntity> WithProject(
			this IQueryable<DbScanQueueEntity> source)
		{
			return source.LoadWith(x => x.Project);
		}

		public static IQueryable<DbUserEntity> ById(
			this IQueryable<DbUserEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbUserEntity> ByIds(
			this IQueryable<DbUserEntity> query, IReadOnlyCollection<Guid> ids)
		{
			// When ids is null, the condition skips the filter and every user is returned. An
			// empty collection instead matches no rows.
			return query.Where(ids != null, x => ids.Contains(x.Id));
		}

		public static IQueryable<DbUserEntity> WithAuthProvider(
			this IQueryable<DbUserEntity> query)
		{
			return query.LoadWith(x => x.AuthProvider);
		}

		public static IQueryable<DbRoleEntity> ById(
			this IQueryable<DbRoleEntity> query, long id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbRoleEntity> ByIds(
			this IQueryable<DbRoleEntity> query, IReadOnlyCollection<long> ids)
		{
			// Same null rule as the user overload: null means no filter on role id.
			return query.Where(ids != null, x => ids.Contains(x.Id));
		}

		public static IQueryable<DbIssueTrackerConnectionEntity> ById(this IQueryable<DbIssueTrackerConnectionEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbProjectEntity> WhereNotTemp(this IQueryable<DbProjectEntity> query)
		{
			return query.Where(x => !x.IsTemp);
		}

		public static IQueryable<DbProjectEntity> WhereTemp(this IQueryable<DbProjectEntity> query)
		{
			return query.Where(x => x.IsTemp);
		}

		public static IQueryable<DbProjectEntity> ByName(this IQueryable<DbProjectEntity> query, string name)
		{
			// The comparison ignores case: the column is lowered in SQL and the argument is
			// lowered as well. For example, "MyProject" matches a stored "myproject".
			return query.Where(x => LinqToDB.Sql.Lower(x.Name) == name.ToLower());
		}

		public static IQueryable<DbProjectEntity> ById(this IQueryable<DbProjectEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbProjectEntity> ExcludeId(this IQueryable<DbProjectEntity> query, Guid id)
		{
			// Returns every project except the given one.
			return query.Where(x => x.Id != id);
		}

		public static IQueryable<DbProjectEntity> ByIds(this IQueryable<DbProjectEntity> query, IReadOnlyCollection<Guid> ids)
		{
			// A null ids leaves the query unfiltered rather than matching nothing.
			return query.Where(ids != null, x => ids.Contains(x.Id));
		}

		public static IQueryable<DbProjectEntity> WithSettings(this IQueryable<DbProjectEntity> query)
		{
			return query.LoadWith(x => x.Settings);
		}

		public static IQueryable<DbScanAgentEntity> ById(
			this IQueryable<DbScanAgentEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbScanAgentEntity> ByIds(this IQueryable<DbScanAgentEntity> query, IReadOnlyCollection<Guid> ids)
		{
			return query.Where(ids != null, x => ids.Contains(x.Id));
		}

		public static IQueryable<DbScanAgentEntity> ByName(
			this IQueryable<DbScanAgentEntity> query, string name)
		{
			// No lowering is applied here, unlike the project ByName, so matching follows the
			// database's own comparison rules for this column.
			return query.Where(x => x.AgentName == name);
		}

		public static IQueryable<DbScanAgentEntity> ByStatus(this IQueryable<DbScanAgentEntity> query,
			ScanAgentStatusType status)
		{
			return query.Where(x => x.StatusType == status);
		}

		public static IQueryable<DbScanAgentEntity> WithProgressAndProject(
			this IQueryable<DbScanAgentEntity> query)
		{
			// Chains two LoadWith calls so that both the project and the scan progress are filled
			// on each agent.
			return query.LoadWith(x => x.Project)
				.LoadWith(x => x.ScanResultProgress);
		}

		public static IQueryable<DbScanResultEntity> ById(
			this IQueryable<DbScanResultEntity> query, Guid id)
		{
			return query.Where(x => x.Id == id);
		}

		public static IQueryable<DbScanResultEntity> ByIds(this IQueryable<DbScanResultEntity> query,
			IReadOnlyCollection<Guid> ids)
		{
			return query.Where(ids != null, x => ids.Contains(x.Id));
		}

		public static IQueryable<DbScanResultEntity> ByProjectId(this IQueryable<DbScanResultEntity> query,
			Guid id)
		{
			return query.Where(x => x.ProjectId == id);
		}

		public static IQueryable<DbScanResultEntity> ByProjectIds(this IQueryable<DbScanResultEntity> query,
			IReadOnlyCollection<Guid> ids)
		{
			// Matches scan results of any listed project; a null collection disables the filter.
			return query.Where(ids != null, x => ids.Contains(x.ProjectId));
		}

		public static IQueryable<DbScanResultEntity> ByChainId(
			this IQueryable<DbScanResultEntity> query, Guid id)
		{
			return query.Where(x => x.ScanChainId == id);
		}

		public static IQueryable<DbScanResultEntity> WithStatistic(this IQueryable<DbScanResultEntity> query)
		{
			return query.LoadWith(x => x.Statistic);
		}

		public static IQueryable<DbScanResultEntity> WithProgress(this IQueryable<DbScanResultEntity> query)
		{
			return query.LoadWith(x => x.Progress);
		}

		public static IQueryable<DbScanResultEntity> WithProject(this IQueryable<DbScanResultEntity> query)
		{
			return query.LoadWith(x => x.Project);
		}

		public static IQueryable<DbScanResultEntity> WithStatisticAndProgress(
			this IQueryable<DbScanResultEntity> query)
		{
			// Composes the two single-association loads; adding a third load means extending this
			// chain.
			return query.WithStatistic()
				.WithProgress();
		}

		public static IQueryable<DbScanResultEntity> ForwardChain(
			this IQueryable<DbScanResultEntity> query, DbScanResultEntity scanEntity)
		{
			// Takes the chain id and scan date from the given entity, so the result includes that
			// entity's own row because the date bound is inclusive.
			return query.ForwardChain(scanEntity.ScanChainId, scanEntity.ScanDate);
		}

		public static IQueryable<DbScanResultEntity> BackwardChain(
			this IQueryable<DbScanResultEntity> query, DbScanResultEntity scanEntity)
		{
			return query.BackwardChain(scanEntity.ScanChainId, scanEntity.ScanDate);
		}

		public static IQueryable<DbScanResultEntity> ForwardChain(
			this IQueryable<DbScanResultEntity> query, Guid scanChainId, DateTime scanDate)
		{
			// Keeps scans in the same chain at or after scanDate. For example, with scans at T1 <
			// T2 < T3 and scanDate T2, the result is T2 and T3.
			return query.ByChainId(scanChainId)
				.Where(x => x.ScanDate >= scanDate);
		}

		public static IQueryable<DbScanResultEntity> BackwardChain(
			this IQueryable<DbScanResultEntity> query, Guid scanChainId, DateTime scanDate)
		{
			// Mirrors ForwardChain with an inclusive upper bound. For the same T1 < T2 < T3 chain
			// and scanDate T2, the result is T1 and T2, so a scan whose date equals the bound
			// appears in both directions.
			return query.ByChainId(
					scanChainId)
				.Where(x => x.ScanDate <= scanDate);
		}
	}
}
