/*
 * Exposes a synchronous repository API for one project on top of seven async repository
 * implementations, all built from the same logger and DbContextFactory. Each public method
 * forwards to one implementation and blocks on the task with GetAwaiter().GetResult(), passing
 * CancellationToken.None, so no call can be cancelled and a failure surfaces as the task's own
 * exception rather than an AggregateException. ProjectId is fixed at construction and scopes the
 * project, file-pattern, scan-result listing, issue insert, discarded-hash and policy calls. The
 * other calls are keyed by ids or objects the caller supplies. Single-item methods wrap their
 * argument with SingleElementCollection.Create so they reuse the batch calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Repository.Common;
using Utilities.Common.SingleElementCollection;
using Microsoft.Extensions.Logging;

namespace Repository.Sql
{
    /// <summary>
    /// An instance is bound to one project for its whole life because ProjectId has only a getter,
    /// so working on another project needs a new instance.
    /// </summary>
    public class SqlProjectRepository // IProjectRepository (003) is not declared: see the note in Repository.Sql.csproj
    {
        /// <summary>
        /// Each implementation is created once in the constructor and never replaced, and each of
        /// them shares the logger and context factory given to this repository.
        /// </summary>
        private readonly ProjectRepositoryImpl _projectImpl;
        private readonly ScanSettingsRepositoryImpl _scanSettingsImpl;
        private readonly ScanResultRepositoryImpl _scanResultImpl;
        private readonly VfsRepositoryImpl _vfsImpl;
        private readonly IssueRepositoryImpl _issueImpl;
        private readonly StatisticRepositoryImpl _statImpl;
        private readonly OtherRepositoryImpl _otherImpl;
        /// <summary>
        /// State filter that GetApprovedIssues passes to GetIssuesAsync, while GetIssues passes
        /// null for the same parameter. The array is static, so every instance shares it, and
        /// nothing in this class modifies it.
        /// </summary>
        private static readonly IssueApprovalState[] _approvedStates = {IssueApprovalState.Approval, IssueApprovalState.Mitigated, IssueApprovalState.Discard};

        /// <summary>
        /// No argument is checked here. The projectId is stored as given, and the same logger and
        /// factory references go to all seven implementations, so they share whatever lifetime
        /// those objects have.
        /// </summary>
        public SqlProjectRepository(Guid projectId, ILogger logger, DbContextFactory contextFactory)
        {
            ProjectId = projectId;
            _projectImpl = new ProjectRepositoryImpl(logger, contextFactory);
            _scanSettingsImpl = new ScanSettingsRepositoryImpl(logger, contextFactory);
            _scanResultImpl = new ScanResultRepositoryImpl(logger, contextFactory);
            _vfsImpl = new VfsRepositoryImpl(logger, contextFactory);
            _issueImpl = new IssueRepositoryImpl(logger, contextFactory);
            _statImpl = new StatisticRepositoryImpl(logger, contextFactory);
            _otherImpl = new OtherRepositoryImpl(logger, contextFactory);
        }

        public Guid ProjectId { get; }
        public void Dispose()
        {
        }

        public void UpgradeDatabase()
        {
        }

        public Project GetProject()
        {
            // Loads the project for this instance's ProjectId. The calling thread waits for the
            // whole database round trip.
            return _projectImpl.GetProjectAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public bool UpdateProject(Project project)
        {
            // The target is taken from the passed project object, because ProjectId is not passed
            // on this call. The false flag is forwarded unchanged, and its meaning belongs to
            // UpdateProjectAsync.
            return _projectImpl.UpdateProjectAsync(project, false, CancellationToken.None).GetAwaiter().GetResult();
        }

        public bool UpdateProjectName(string projectName)
        {
            return _projectImpl.UpdateProjectNameAsync(ProjectId, projectName, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateProjectScanDate(Project project)
        {
            // The implementation returns the scan date it stored, and that value is written back
            // onto the passed project so the in-memory object matches the database. The key used
            // is project.Id, not this instance's ProjectId, and a null project throws before any
            // database call.
            project.LastScanDate = _projectImpl.UpdateProjectScanDateAsync(project.Id, CancellationToken.None).GetAwaiter().GetResult();
        }

        public bool IsProjectNameAvailable(string projectName)
        {
            // Both this instance's ProjectId and the candidate name are forwarded, and the boolean
            // answer comes back unchanged from the implementation.
            return _projectImpl.IsProjectNameAvailableAsync(ProjectId, projectName, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<string> GetFilePatterns()
        {
            // Reads the file patterns stored for this instance's project.
            return _projectImpl.GetProjectFilePatternsAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateFilePatterns(IReadOnlyCollection<string> filePatterns)
        {
            // The whole collection is handed over in one call, which replaces the stored patterns
            // for this project.
            _projectImpl.UpdateProjectFilePatternsAsync(ProjectId, filePatterns, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteProjectInternal()
        {
            // Deletes by this instance's ProjectId. The instance keeps that id afterwards, so
            // later calls on the same object still target the deleted project.
            _projectImpl.DeleteProjectAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddScanSettings(IScanSettings scanSettings)
        {
            _scanSettingsImpl.AddScanSettingsAsync(scanSettings, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteScanSettings(Guid scanSettingsId)
        {
            // Removal is keyed only by the settings id, with no project scope added.
            _scanSettingsImpl.DeleteScanSettingsAsync(scanSettingsId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteScanSettings(IScanSettings scanSettings)
        {
            // Only scanSettings.Id is read, so a null argument throws a NullReferenceException
            // before the database is touched.
            _scanSettingsImpl.DeleteScanSettingsAsync(scanSettings.Id, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateScanSettings(IScanSettings scanSettings)
        {
            // Writes the given settings object through the async implementation.
            _scanSettingsImpl.UpdateScanSettingsAsync(scanSettings, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IScanSettings GetScanSettings(Guid scanSettingsId)
        {
            // Looks up settings by id alone, without ProjectId.
            return _scanSettingsImpl.GetScanSettingsAsync(scanSettingsId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddScanResult(ScanResult scanResult, IScanSettings scanSettings)
        {
            // The settings object travels with the result, so the implementation can store both
            // together.
            _scanResultImpl.AddScanResultAsync(scanResult, scanSettings, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteScanResult(Guid scanResultId, bool deleteGroup = false)
        {
            // With deleteGroup true, the chain variant is called with the same id. With the
            // default of false, only the single result with that id is deleted.
            if (deleteGroup)
                _scanResultImpl.DeleteScanResultChainAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
            else
                _scanResultImpl.DeleteScanResultAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteScanResult(ScanResult scanResult, bool deleteGroup = false)
        {
            // Reads only scanResult.Id and reuses the id overload, so both overloads behave the
            // same for the same deleteGroup value.
            DeleteScanResult(scanResult.Id, deleteGroup);
        }

        public void CleanUpScanResults(int maxScanResultsCount)
        {
            throw new NotSupportedException();
        }

        public void UpdateScanResult(ScanResult scanResult)
        {
            // Wraps the single result so it goes through the batch UpdateScanResultsAsync. The
            // overload that also takes settings uses a different single-item call instead.
            _scanResultImpl.UpdateScanResultsAsync(SingleElementCollection.Create(scanResult), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateScanResultDate(ScanResult scanResult)
        {
            // Passes the whole result object, and the implementation decides which date field it
            // writes.
            _scanResultImpl.UpdateScanResultDateAsync(scanResult, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateScanResult(ScanResult scanResult, IScanSettings scanSettings)
        {
            // The settings object is forwarded together with the result to UpdateScanResultAsync.
            _scanResultImpl.UpdateScanResultAsync(scanResult, scanSettings, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateScanResultStatistic(Guid scanResultId, ScanResultStatistic statistic)
        {
            // Writes only the statistic for the given scan result id.
            _scanResultImpl.UpdateScanResultStatisticAsync(scanResultId, statistic, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateScanProgress(Guid scanResultId, ScanProgress progress)
        {
            // Writes only the progress for the given scan result id, which makes it usable for
            // frequent progress updates.
            _scanResultImpl.UpdateScanResultProgressAsync(scanResultId, progress, CancellationToken.None).GetAwaiter().GetResult();
        }

        public ScanResult GetScanResult(Guid scanResultId)
        {
            return _scanResultImpl.GetScanResultAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public ScanResult GetLastScanResult()
        {
            // Scoped by this instance's ProjectId, so it returns the latest result of this project
            // only, as the implementation defines latest.
            return _scanResultImpl.GetLastScanResultByProjectAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public ScanResult GetPreviousScanResult(Guid scanResultId)
        {
            // Both ProjectId and the reference result id are forwarded, so the previous result is
            // looked up within this project.
            return _scanResultImpl.GetPreviousScanResultAsync(ProjectId, scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<ScanResult> GetScanResultChain(Guid scanResultId)
        {
            // Keyed only by the scan result id. This is the same id that DeleteScanResult uses
            // when deleteGroup is true.
            return _scanResultImpl.GetScanResultChainAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpsertScanRelatedFiles(ScanRelatedFiles scanRelatedFiles)
        {
            // Scan-related files are stored through the miscellaneous implementation rather than
            // the scan-result one.
            _otherImpl.UpsertScanRelatedFilesAsync(scanRelatedFiles, CancellationToken.None).GetAwaiter().GetResult();
        }

        public bool DeleteScanRelatedFiles(Guid projectId)
        {
            // This overload deletes for the projectId argument, not for this instance's ProjectId,
            // so a caller can target any project.
            return _otherImpl.DeleteScanRelatedFilesAsync(projectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public bool DeleteScanRelatedFiles(ScanRelatedFiles scanRelatedFiles)
        {
            // Uses scanRelatedFiles.ProjectId as the key, so the rest of the object plays no part
            // in what is deleted.
            return _otherImpl.DeleteScanRelatedFilesAsync(scanRelatedFiles.ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public ScanRelatedFiles GetScanRelatedFiles(Guid projectId)
        {
            // Also keyed by the argument rather than by ProjectId.
            return _otherImpl.GetScanRelatedFilesAsync(projectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<ScanResult> GetScanResults()
        {
            // Returns every scan result that the implementation finds for this instance's
            // ProjectId.
            return _scanResultImpl.GetScanResultsByProjectAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddIssue(IssueBase issue)
        {
            // Issue inserts always carry this instance's ProjectId. A single issue is wrapped so
            // it goes through the same batch insert as AddIssues.
            _issueImpl.AddIssuesAsync(ProjectId, SingleElementCollection.Create(issue), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddIssues(IReadOnlyCollection<IssueBase> issues)
        {
            _issueImpl.AddIssuesAsync(ProjectId, issues, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteIssue(Guid issueId)
        {
            // Deletes by the issue id alone.
            _issueImpl.DeleteIssueAsync(issueId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteIssue(IssueBase issue)
        {
            // The key is issue.InternalId, so an issue object whose InternalId is not set cannot
            // be matched to its stored row by this call.
            _issueImpl.DeleteIssueAsync(issue.InternalId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateIssue(IssueBase issue)
        {
            // Wraps one issue so it goes through the same batch update as UpdateIssues.
            _issueImpl.UpdateIssuesAsync(SingleElementCollection.Create(issue), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateIssues(IReadOnlyCollection<IssueBase> issues)
        {
            _issueImpl.UpdateIssuesAsync(issues, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IssueBase GetIssue(Guid issueId)
        {
            // Fetches a single issue by id.
            return _issueImpl.GetIssueAsync(issueId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IssueBase GetIssueById(Guid issueId)
        {
            return _issueImpl.GetIssueAsync(issueId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<IssueBase> GetIssues(Guid scanResultId)
        {
            // A null state filter is passed here, in contrast with GetApprovedIssues, which passes
            // the three approved states.
            return _issueImpl.GetIssuesAsync(scanResultId, null, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<IssueBase> GetApprovedIssues(Guid scanResultId)
        {
            // Forwards the shared static state array as the filter.
            return _issueImpl.GetIssuesAsync(scanResultId, _approvedStates, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddScanError(ScanError error)
        {
            // Errors carry no project id here, so any link to a scan must come from the error
            // objects themselves.
            _otherImpl.AddScanErrorsAsync(SingleElementCollection.Create(error), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddScanErrors(IReadOnlyCollection<ScanError> errors)
        {
            _otherImpl.AddScanErrorsAsync(errors, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateScanErrors(Guid scanResultId, IReadOnlyCollection<ScanError> errors)
        {
            // The scan result id is sent along with the errors, so the implementation can
            // associate the whole set with that result.
            _otherImpl.UpdateScanErrorsAsync(scanResultId, errors, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<ScanError> GetScanErrors(Guid scanResultId)
        {
            return _otherImpl.GetScanErrorsAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<string> GetDiscardedIssueHashes()
        {
            // Discarded hashes are read and added under this instance's ProjectId.
            return _otherImpl.GetDiscardedIssueHashesAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddDiscardedIssueHash(string hash)
        {
            _otherImpl.AddDiscardedIssueHashesAsync(ProjectId, SingleElementCollection.Create(hash), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddDiscardedIssueHashes(IReadOnlyCollection<string> hashes)
        {
            _otherImpl.AddDiscardedIssueHashesAsync(ProjectId, hashes, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteDiscardedIssueHash(string hash)
        {
            // Deletion passes only the hash values and no ProjectId, so scoping is left to the
            // implementation.
            _otherImpl.DeleteDiscardedIssueHashesAsync(SingleElementCollection.Create(hash), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void DeleteDiscardedIssueHashes(IReadOnlyCollection<string> hashes)
        {
            _otherImpl.DeleteDiscardedIssueHashesAsync(hashes, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddVFS(Messages.DataContracts.VFS.Vfs vfs)
        {
            // Inserts the virtual file system object through the VFS implementation.
            _vfsImpl.AddVfsAsync(vfs, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpsertVFS(Messages.DataContracts.VFS.Vfs vfs)
        {
            _vfsImpl.UpdateVfsAsync(vfs, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateVFS(Messages.DataContracts.VFS.Vfs vfs)
        {
            _vfsImpl.UpdateVfsAsync(vfs, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Delete, get and exists calls for the VFS are keyed by scan result id, not by ProjectId.
        /// </summary>
        public void DeleteVFS(Guid scanResultId)
        {
            _vfsImpl.DeleteVfsAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public Messages.DataContracts.VFS.Vfs GetVFS(Guid scanResultId)
        {
            return _vfsImpl.GetVfsAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public bool VfsExists(Guid scanResultId)
        {
            // Gives a boolean check that does not require loading the VFS.
            return _vfsImpl.VfsExistsAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void SavePoliciesRules(string rules)
        {
            // The rules are stored per project as one opaque string.
            _otherImpl.SavePoliciesRulesAsync(ProjectId, rules, CancellationToken.None).GetAwaiter().GetResult();
        }

        public string GetPoliciesRules()
        {
            return _otherImpl.GetPoliciesRulesAsync(ProjectId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddIssueStatistic(IssueStatistic statistic)
        {
            // Wraps one statistic so it goes through the same batch insert as AddIssueStatistics.
            _statImpl.AddIssueStatisticsAsync(SingleElementCollection.Create(statistic), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void AddIssueStatistics(IReadOnlyCollection<IssueStatistic> statistics)
        {
            _statImpl.AddIssueStatisticsAsync(statistics, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IssueStatistic GetIssueStatistic(Guid scanResultId, IssueBase issue)
        {
            // The lookup uses the scan result id plus five fields of the issue: IssueType, Type,
            // Level, ApprovalState and IsSuppressed. Two issues that agree on all five fields
            // therefore produce identical arguments.
            return _statImpl.GetIssueStatisticAsync(scanResultId,
                                                    issue.IssueType,
                                                    issue.Type,
                                                    issue.Level,
                                                    issue.ApprovalState,
                                                    issue.IsSuppressed,
                                                    CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateIssueStatistic(IssueStatistic statistic)
        {
            // Wraps one statistic so it goes through the same batch update as the list overload.
            _statImpl.UpdateIssueStatisticsAsync(SingleElementCollection.Create(statistic), CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpdateIssueStatistics(IReadOnlyCollection<IssueStatistic> forInsert, IReadOnlyCollection<IssueStatistic> forUpdate, ScanResult scanResult)
        {
            // Four blocking calls run in sequence: the scan result statistic, its progress, the
            // inserts and then the updates. If one of them throws, the later ones never run, and
            // this method does nothing to undo the writes already made.
            _scanResultImpl.UpdateScanResultStatisticAsync(scanResult.Id, scanResult.Statistic, CancellationToken.None).GetAwaiter().GetResult();
            _scanResultImpl.UpdateScanResultProgressAsync(scanResult.Id, scanResult.Progress, CancellationToken.None).GetAwaiter().GetResult();
            // New rows and existing rows arrive as separate collections, so each goes only to its
            // own insert or update call.
            _statImpl.AddIssueStatisticsAsync(forInsert, CancellationToken.None).GetAwaiter().GetResult();
            _statImpl.UpdateIssueStatisticsAsync(forUpdate, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<IssueStatisticByLevel> GetIssueStatisticsByLevel(IReadOnlyCollection<Guid> scanResultIds,
                                                                                    bool? rejected,
                                                                                    bool? isSuppressed)
        {
            // The nullable rejected and isSuppressed filters are forwarded unchanged.
            return _statImpl.GetIssueStatisticsByLevelAsync(scanResultIds, rejected, isSuppressed, CancellationToken.None).GetAwaiter().GetResult();
        }

        public IReadOnlyCollection<Guid> GetNextScanResultIds(Guid scanResultId)
        {
            // Keyed only by the given scan result id.
            return _scanResultImpl.GetNextScanResultIdsAsync(scanResultId, CancellationToken.None).GetAwaiter().GetResult();
        }

        public void UpsertIssueTypeKeyStatistic(Guid scanResultId, string[] keys)
        {
            // The keys array is forwarded as given, without copying or checking.
            _otherImpl.UpsertIssueTypeKeyStatisticAsync(scanResultId, keys, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
