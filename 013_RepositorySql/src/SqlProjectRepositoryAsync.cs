/*
 * Scopes a repository facade to one project. The constructor fixes ProjectId and builds seven
 * helper objects over the same logger and context factory, and nearly every method forwards to one
 * of them, adding ProjectId where the helper takes a project key. Single-item methods pass their
 * argument through SingleElementCollection.Create and reuse the batch helper call, so one item and
 * many items go through the same helper code. No field changes after construction. Some methods
 * take their own ids or entities instead of ProjectId, so their scope comes from the caller, not
 * from the bound project.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.IssueTracker.Entities;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using Repository.Common;

namespace Repository.Sql
{
	/// <summary>
	/// All fields are assigned once in the constructor, so one instance serves every call for its
	/// project without further setup.
	/// </summary>
	public class SqlProjectRepositoryAsync // IProjectRepositoryAsync (003) is not declared: see the note in Repository.Sql.csproj
	{
		/// <summary>
		/// The seven helpers share one logger and one DbContextFactory, and none is given the
		/// project id when built, which is why ProjectId travels as an argument on each
		/// project-scoped call.
		/// </summary>
		private readonly ProjectRepositoryImpl _projectImpl;
		private readonly IssueRepositoryImpl _issueImpl;
		private readonly ScanSettingsRepositoryImpl _scanSettingsImpl;
		private readonly ScanResultRepositoryImpl _scanResultImpl;
		private readonly OtherRepositoryImpl _otherImpl;
		private readonly VfsRepositoryImpl _vfsImpl;
		private readonly StatisticRepositoryImpl _statImpl;
		/// <summary>
		/// This is the state filter that GetApprovedIssuesAsync hands to the issue helper; New and
		/// Pending are included alongside Approval. The array is static and shared by every
		/// instance, so its contents must not be changed at run time.
		/// </summary>
		private static readonly IssueApprovalState[] _approvedStates = {
			IssueApprovalState.Approval, IssueApprovalState.New, IssueApprovalState.Pending
		};

		/// <summary>
		/// Completes at once with no database work and does not observe the token, so callers can
		/// await it unconditionally.
		/// </summary>
		public Task UpgradeDatabaseAsync(CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Set only in the constructor; every helper call that receives ProjectId acts on this one
		/// project for the instance's whole life.
		/// </summary>
		public Guid ProjectId { get; }

		public SqlProjectRepositoryAsync(Guid projectId,
			ILogger logger,
			DbContextFactory contextFactory)
		{
			ProjectId = projectId;
			// All seven helpers are built from the same two arguments, so they log to one logger
			// and open their contexts from one factory.
			_projectImpl = new ProjectRepositoryImpl(logger, contextFactory);
			_issueImpl = new IssueRepositoryImpl(logger, contextFactory);
			_scanResultImpl = new ScanResultRepositoryImpl(logger, contextFactory);
			_scanSettingsImpl = new ScanSettingsRepositoryImpl(logger, contextFactory);
			_otherImpl = new OtherRepositoryImpl(logger, contextFactory);
			_vfsImpl = new VfsRepositoryImpl(logger, contextFactory);
			_statImpl = new StatisticRepositoryImpl(logger, contextFactory);
		}

		public Task<Project> GetProjectAsync(CancellationToken cancellationToken)
		{
			return _projectImpl.GetProjectAsync(ProjectId, cancellationToken);
		}

		public Task<Project> GetTempProjectAsync(CancellationToken cancellationToken)
		{
			return _projectImpl.GetTempProjectAsync(ProjectId, cancellationToken);
		}

		public Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetScanResultsByProjectAsync(ProjectId, cancellationToken);
		}
		/// <summary>
		/// The issue is looked up by its id alone; ProjectId is not passed, so the id by itself
		/// decides which issue comes back. GetIssueByIdAsync makes the identical call.
		/// </summary>
		public Task<IssueBase> GetIssueAsync(Guid issueId, CancellationToken cancellationToken)
		{
			return _issueImpl.GetIssueAsync(issueId, cancellationToken);
		}

		/// <summary>
		/// The single issue goes through SingleElementCollection.Create so single and batch updates
		/// share the helper's UpdateIssuesAsync.
		/// </summary>
		public Task UpdateIssueAsync(IssueBase issue, CancellationToken cancellationToken)
		{
			return _issueImpl.UpdateIssuesAsync(
				SingleElementCollection.Create(issue), cancellationToken);
		}

		public Task UpdateIssuesAsync(IReadOnlyCollection<IssueBase> issues, CancellationToken cancellationToken)
		{
			return _issueImpl.UpdateIssuesAsync(issues, cancellationToken);
		}

		public Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(
			IReadOnlyCollection<Guid> issuesIds, CancellationToken cancellationToken)
		{
			return _issueImpl.GetIssuesAsync(issuesIds, cancellationToken);
		}

		public Task<bool> InsertLinkedTicketAsync(Guid issueId, TicketLink ticketLink, CancellationToken cancellationToken)
		{
			return _issueImpl.InsertLinkedTicketAsync(issueId, ticketLink, cancellationToken);
		}

		public Task<bool> RemoveLinkedTicketAsync(Guid issueId, TicketLink ticketLink, CancellationToken cancellationToken)
		{
			return _issueImpl.RemoveLinkedTicketAsync(issueId, ticketLink, cancellationToken);
		}

		public Task<ScanResult> GetLastScanResultAsync(CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetLastScanResultByProjectAsync(ProjectId, cancellationToken);
		}

		public Task<ScanResult> GetLastFinishedScanResultAsync(CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetLastFinishedScanResultByProjectAsync(ProjectId, cancellationToken);
		}

		/// <summary>
		/// Both ProjectId and the given scan result id are passed to the helper, which receives the
		/// project key along with the starting result.
		/// </summary>
		public Task<ScanResult> GetPreviousScanResultAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetPreviousScanResultAsync(ProjectId, scanResultId, cancellationToken);
		}

		public Task AddDiscardedIssueHashAsync(string hash, CancellationToken cancellationToken)
		{
			// ProjectId is attached here, so the caller supplies only the hash; the batch overload
			// below makes the same call with its own collection.
			return _otherImpl.AddDiscardedIssueHashesAsync(ProjectId,
				SingleElementCollection.Create(hash), cancellationToken);
		}

		public Task AddDiscardedIssueHashesAsync(IReadOnlyCollection<string> hashes, CancellationToken cancellationToken)
		{
			return _otherImpl.AddDiscardedIssueHashesAsync(ProjectId, hashes, cancellationToken);
		}

		public Task DeleteDiscardedIssueHashAsync(string hash, CancellationToken cancellationToken)
		{
			// Deletion passes only the hashes to the helper, with no ProjectId, unlike the two add
			// methods above.
			return _otherImpl.DeleteDiscardedIssueHashesAsync(
				SingleElementCollection.Create(hash), cancellationToken);
		}

		public Task DeleteDiscardedIssueHashesAsync(IReadOnlyCollection<string> hashes, CancellationToken cancellationToken)
		{
			return _otherImpl.DeleteDiscardedIssueHashesAsync(hashes, cancellationToken);
		}

		public Task UpdateScanErrorsAsync(Guid scanResultId, IReadOnlyCollection<ScanError> errors, CancellationToken cancellationToken)
		{
			return _otherImpl.UpdateScanErrorsAsync(scanResultId, errors, cancellationToken);
		}

		public Task<IReadOnlyCollection<ScanError>> GetScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _otherImpl.GetScanErrorsAsync(scanResultId, cancellationToken);
		}

		public Task SavePoliciesRulesAsync(string rules, CancellationToken cancellationToken)
		{
			return _otherImpl.SavePoliciesRulesAsync(ProjectId, rules, cancellationToken);
		}

		public Task<string> GetPoliciesRulesAsync(CancellationToken cancellationToken)
		{
			return _otherImpl.GetPoliciesRulesAsync(ProjectId, cancellationToken);
		}

		public Task AddIssueTrackerIntegrationSettingsAsync(
			IssueTrackerIntegrationSettings settings, CancellationToken cancellationToken)
		{
			return _otherImpl.AddIssueTrackerIntegrationSettingsAsync(settings, cancellationToken);
		}

		public Task<IssueTrackerIntegrationSettings> GetIssueTrackerIntegrationSettingsAsync(
			Guid id, CancellationToken cancellationToken)
		{
			return _otherImpl.GetIssueTrackerIntegrationSettingsAsync(id, cancellationToken);
		}

		/// <summary>
		/// Uses the projectId argument rather than ProjectId, so the caller chooses which project's
		/// settings are listed.
		/// </summary>
		public Task<IReadOnlyCollection<IssueTrackerIntegrationSettings>> GetIssueTrackerIntegrationSettingsCollectionAsync(
			Guid projectId, CancellationToken cancellationToken)
		{
			return _otherImpl.GetIssueTrackerIntegrationSettingsCollectionAsync(projectId, cancellationToken);
		}

		public Task<IssueTrackerIntegrationSettings> GetDefaultIssueTrackerIntegrationSettingsAsync(
			CancellationToken cancellationToken)
		{
			// The default settings are looked up by the bound ProjectId, not by a settings id.
			return _otherImpl.GetDefaultIssueTrackerIntegrationSettingsAsync(ProjectId, cancellationToken);
		}

		public Task UpdateIssueTrackerIntegrationSettingsAsync(
			IssueTrackerIntegrationSettings entity, CancellationToken cancellationToken)
		{
			return _otherImpl.UpdateIssueTrackerIntegrationSettingsAsync(entity, cancellationToken);
		}

		public Task DeleteIssueTrackerIntegrationSettingsAsync(Guid id, CancellationToken cancellationToken)
		{
			return _otherImpl.DeleteIssueTrackerIntegrationSettingsAsync(id, cancellationToken);
		}

		public Task<IssueTypeKeyStatistic> GetIssueTypeKeyStatisticAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _otherImpl.GetIssueTypeKeyStatisticAsync(scanResultId, cancellationToken);
		}

		public Task<bool> UpdateProjectNameAsync(string name, CancellationToken cancellationToken)
		{
			return _projectImpl.UpdateProjectNameAsync(ProjectId, name, cancellationToken);
		}

		/// <summary>
		/// The token comes first so isTemp can be optional; a call with only a token passes isTemp
		/// as false to the helper.
		/// </summary>
		public Task<bool> UpdateProjectIsTempAsync(CancellationToken cancellationToken, bool isTemp = false)
		{
			return _projectImpl.UpdateProjectIsTempAsync(ProjectId, isTemp, cancellationToken);
		}

		public Task<IReadOnlyCollection<string>> GetFilePatternsAsync(CancellationToken cancellationToken)
		{
			return _projectImpl.GetProjectFilePatternsAsync(ProjectId, cancellationToken);
		}

		public Task<bool> UpdateFilePatternsAsync(
			IReadOnlyCollection<string> patterns, CancellationToken cancellationToken)
		{
			return _projectImpl.UpdateProjectFilePatternsAsync(ProjectId, patterns, cancellationToken);
		}

		public Task<bool> UpdateProjectAsync(Project project, CancellationToken cancellationToken)
		{
			// The whole Project entity goes to the helper with a fixed false second argument, so
			// the entity's own Id, not ProjectId, is what the helper receives.
			return _projectImpl.UpdateProjectAsync(project, false, cancellationToken);
		}

		public Task UpdateProjectScanDateAsync(Project project, CancellationToken cancellationToken)
		{
			// Only project.Id is read; a null project throws NullReferenceException before the
			// helper is called.
			return _projectImpl.UpdateProjectScanDateAsync(project.Id, cancellationToken);
		}

		public Task<bool> IsProjectNameAvailableAsync(string projectName, CancellationToken cancellationToken)
		{
			// ProjectId is passed along with the name, so the helper receives the project being
			// checked as well as the candidate name.
			return _projectImpl.IsProjectNameAvailableAsync(ProjectId, projectName, cancellationToken);
		}

		public Task DeleteProjectInternalAsync(CancellationToken cancellationToken)
		{
			return _projectImpl.DeleteProjectAsync(ProjectId, cancellationToken);
		}

		public Task AddScanSettingsAsync(IScanSettings scanSettings, CancellationToken cancellationToken)
		{
			return _scanSettingsImpl.AddScanSettingsAsync(scanSettings, cancellationToken);
		}

		public Task DeleteScanSettingsAsync(Guid scanSettingsId, CancellationToken cancellationToken)
		{
			return _scanSettingsImpl.DeleteScanSettingsAsync(scanSettingsId, cancellationToken);
		}

		public Task UpdateScanSettingsAsync(IScanSettings scanSettings, CancellationToken cancellationToken)
		{
			return _scanSettingsImpl.UpdateScanSettingsAsync(scanSettings, cancellationToken);
		}

		public Task<IScanSettings> GetScanSettingsAsync(Guid scanSettingsId, CancellationToken cancellationToken)
		{
			return _scanSettingsImpl.GetScanSettingsAsync(scanSettingsId, cancellationToken);
		}

		public Task AddScanResultAsync(ScanResult scanResult, 
			IScanSettings scanSettings, CancellationToken cancellationToken)
		{
			return _scanResultImpl.AddScanResultAsync(scanResult, scanSettings, cancellationToken);
		}

		public Task DeleteScanResultAsync(Guid scanResultId, bool deleteGroup, CancellationToken cancellationToken)
		{
			// deleteGroup picks the helper: true calls DeleteScanResultChainAsync and false calls
			// DeleteScanResultAsync, both with only the scan result id.
			return deleteGroup
				? _scanResultImpl.DeleteScanResultChainAsync(scanResultId, cancellationToken)
				: _scanResultImpl.DeleteScanResultAsync(scanResultId, cancellationToken);
		}

		public Task CleanUpScanResultsAsync(int maxScanResultsCount, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task UpdateScanResultAsync(ScanResult scanResult, CancellationToken cancellationToken)
		{
			// Without settings the update goes through the batch UpdateScanResultsAsync via
			// SingleElementCollection.Create; the overload that also takes IScanSettings uses a
			// separate helper method.
			return _scanResultImpl
				.UpdateScanResultsAsync(SingleElementCollection.Create(scanResult), cancellationToken);
		}

		public Task UpdateScanResultDateAsync(ScanResult scanResult, CancellationToken cancellationToken)
		{
			return _scanResultImpl.UpdateScanResultDateAsync(scanResult, cancellationToken);
		}

		public Task UpdateScanResultAsync(ScanResult scanResult, IScanSettings scanSettings,
			CancellationToken cancellationToken)
		{
			return _scanResultImpl.UpdateScanResultAsync(scanResult, scanSettings, cancellationToken);
		}

		public Task UpdateScanResultStatisticAsync(Guid scanResultId, ScanResultStatistic statistic,
			CancellationToken cancellationToken)
		{
			return _scanResultImpl.UpdateScanResultStatisticAsync(scanResultId, statistic, cancellationToken);
		}

		public Task UpdateScanProgressAsync(Guid scanResultId, ScanProgress progress,
			CancellationToken cancellationToken)
		{
			return _scanResultImpl.UpdateScanResultProgressAsync(scanResultId, progress, cancellationToken);
		}

		public Task<ScanResult> GetScanResultAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetScanResultAsync(scanResultId, cancellationToken);
		}

		public Task<IReadOnlyCollection<ScanResult>> GetScanResultChainAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetScanResultChainAsync(scanResultId, cancellationToken);
		}

		public Task UpsertScanRelatedFilesAsync(
			ScanRelatedFiles scanRelatedFiles, CancellationToken cancellationToken)
		{
			return _otherImpl.UpsertScanRelatedFilesAsync(scanRelatedFiles, cancellationToken);
		}

		public Task<bool> DeleteScanRelatedFilesAsync(
			Guid projectId, CancellationToken cancellationToken)
		{
			// Uses the projectId argument rather than ProjectId; the same holds for
			// GetScanRelatedFilesAsync below.
			return _otherImpl.DeleteScanRelatedFilesAsync(projectId, cancellationToken);
		}

		public Task<ScanRelatedFiles> GetScanRelatedFilesAsync(
			Guid projectId, CancellationToken cancellationToken)
		{
			return _otherImpl.GetScanRelatedFilesAsync(projectId, cancellationToken);
		}

		public Task AddIssueAsync(IssueBase issue, CancellationToken cancellationToken)
		{
			// ProjectId is attached to the insert here; the issue entity itself is passed as
			// given.
			return _issueImpl.AddIssuesAsync(
				ProjectId, SingleElementCollection.Create(issue), cancellationToken);
		}

		public Task AddIssuesAsync(IReadOnlyCollection<IssueBase> issues, CancellationToken cancellationToken)
		{
			return _issueImpl.AddIssuesAsync(ProjectId, issues, cancellationToken);
		}

		public Task AddScanErrorAsync(ScanError error, CancellationToken cancellationToken)
		{
			return _otherImpl.AddScanErrorsAsync(
				SingleElementCollection.Create(error), cancellationToken);
		}

		public Task AddScanErrorsAsync(IReadOnlyCollection<ScanError> errors, CancellationToken cancellationToken)
		{
			return _otherImpl.AddScanErrorsAsync(errors, cancellationToken);
		}

		public Task DeleteIssueAsync(Guid issueId, CancellationToken cancellationToken)
		{
			return _issueImpl.DeleteIssueAsync(issueId, cancellationToken);
		}

		public Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			// Passes null as the state filter where GetApprovedIssuesAsync passes _approvedStates;
			// both read issues by scan result id through the same helper method.
			return _issueImpl.GetIssuesAsync(scanResultId, null, cancellationToken);
		}

		public Task<IssueBase> GetIssueByIdAsync(Guid issueId, CancellationToken cancellationToken)
		{
			return _issueImpl.GetIssueAsync(issueId, cancellationToken);
		}

		public Task<IReadOnlyCollection<IssueBase>> GetApprovedIssuesAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _issueImpl.GetIssuesAsync(scanResultId, _approvedStates, cancellationToken);
		}

		public Task<IReadOnlyCollection<string>> GetDiscardedIssueHashesAsync(CancellationToken cancellationToken)
		{
			return _otherImpl.GetDiscardedIssueHashesAsync(ProjectId, cancellationToken);
		}

		public Task AddVFSAsync(Messages.DataContracts.VFS.Vfs vfs, CancellationToken cancellationToken)
		{
			// The stored Vfs is the Messages.DataContracts.VFS type; SqlScanResultRepositoryAsync
			// converts it to the Infrastructure type when reading.
			return _vfsImpl.AddVfsAsync(vfs, cancellationToken);
		}

		public Task UpsertVFSAsync(Messages.DataContracts.VFS.Vfs vfs, CancellationToken cancellationToken)
		{
			return _vfsImpl.UpdateVfsAsync(vfs, cancellationToken);
		}

		public Task UpdateVFSAsync(Messages.DataContracts.VFS.Vfs vfs, CancellationToken cancellationToken)
		{
			return _vfsImpl.UpdateVfsAsync(vfs, cancellationToken);
		}

		public Task DeleteVFSAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			// The VFS delete, get and exists calls are keyed by scan result id, not by ProjectId.
			return _vfsImpl.DeleteVfsAsync(scanResultId, cancellationToken);
		}

		public Task<Messages.DataContracts.VFS.Vfs> GetVFSAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _vfsImpl.GetVfsAsync(scanResultId, cancellationToken);
		}

		public Task<bool> VfsExistsAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _vfsImpl.VfsExistsAsync(scanResultId, cancellationToken);
		}

		public Task AddIssueStatisticAsync(IssueStatistic statistic, CancellationToken cancellationToken)
		{
			return _statImpl.AddIssueStatisticsAsync(
				SingleElementCollection.Create(statistic), cancellationToken);
		}

		public Task AddIssueStatisticsAsync(IReadOnlyCollection<IssueStatistic> statistics, CancellationToken cancellationToken)
		{
			return _statImpl.AddIssueStatisticsAsync(statistics, cancellationToken);
		}

		public Task<IssueStatistic> GetIssueStatisticAsync(Guid scanResultId,
			IssueBase issue, CancellationToken cancellationToken)
		{
			// The statistic is found by scanResultId plus five issue fields: IssueType, Type,
			// Level, ApprovalState and IsSuppressed. Two issues equal in all five map to the same
			// statistic. issue must not be null, or the field reads throw NullReferenceException.
			return _statImpl.GetIssueStatisticAsync(scanResultId, issue.IssueType, issue.Type,
				issue.Level, issue.ApprovalState, issue.IsSuppressed, cancellationToken);
		}

		public Task UpdateIssueStatisticAsync(IssueStatistic statistic, CancellationToken cancellationToken)
		{
			// The single statistic is passed through SingleElementCollection.Create to the batch
			// update.
			return _statImpl.UpdateIssueStatisticsAsync(
				SingleElementCollection.Create(statistic), cancellationToken);
		}

		public async Task UpdateIssueStatisticsAsync(IReadOnlyCollection<IssueStatistic> forInsert,
			IReadOnlyCollection<IssueStatistic> forUpdate, ScanResult scanResult,
			CancellationToken cancellationToken)
		{
			// Inserts are awaited before updates start; if the insert throws, the exception
			// propagates and forUpdate is never sent to the helper.
			await _statImpl.AddIssueStatisticsAsync(forInsert, cancellationToken);
			await _statImpl.UpdateIssueStatisticsAsync(forUpdate, cancellationToken);
		}

		public Task<IReadOnlyCollection<IssueStatisticByLevel>> GetIssueStatisticsByLevelAsync(
			IReadOnlyCollection<Guid> scanResultIds, bool? rejected, bool? isSuppressed,
			CancellationToken cancellationToken)
		{
			// The nullable rejected and isSuppressed flags are passed through unchanged for the
			// helper to interpret.
			return _statImpl.GetIssueStatisticsByLevelAsync(scanResultIds, rejected, isSuppressed, cancellationToken);
		}

		public Task<IReadOnlyCollection<Guid>> GetNextScanResultIdsAsync(Guid scanResultId,
			CancellationToken cancellationToken)
		{
			return _scanResultImpl.GetNextScanResultIdsAsync(scanResultId, cancellationToken);
		}


		public Task UpsertIssueTypeKeyStatisticAsync(Guid scanResultId,
			string[] keys, CancellationToken cancellationToken)
		{
			// The keys array is forwarded as given, with the scan result id that scopes it.
			return _otherImpl.UpsertIssueTypeKeyStatisticAsync(scanResultId, keys, cancellationToken);
		}
	}
}
