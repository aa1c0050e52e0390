/*
 * Synchronous, disposable contract for one project's stored data: name and file patterns, maps
 * from local to AIE projects and branches, scan settings and results, issues, discarded issue
 * hashes, scan errors, VFS, policies rules, statistics, disposable project info and branches.
 * Calls are keyed by a scan result Guid, a branch Guid or an entity's own id, while project-level
 * calls such as GetProject take no project id. Holders of an instance are expected to dispose it,
 * since it extends IDisposable.
 */
using System;
using System.Collections.Generic;
using AI.Domain.Branch;
using AI.Domain.Scan;
using AI.Domain.UpdateIssue;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanError.Abstract;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.SourcesSettings;
using Messages.DataContracts.VFS.Infrastructure;
using Messages.Enterprise;
using Utilities.Common;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;

namespace Repository.Common
{
    public interface IProjectRepository : IDisposable
    {
        Guid ProjectId { get; }
        Project GetProject();

        bool UpdateProject(Project project);

        bool UpdateProjectName(string projectName);

        /// <summary>
        /// The AIE maps are written by upsert and read or deleted by local ids alone, never by AIE
        /// id.
        /// </summary>
        void UpsertLocalToAieBranchesMap(Guid localProjectId, Guid localBranchId, Guid aieBranchId);

        /// <summary>
        /// The project map also stores a StatusesSynchronizationType and a flag for whether
        /// statuses should be synced.
        /// </summary>
        void UpsertLocalToAieProjectsMap(Guid localProjectId, Guid aieProjectId, StatusesSynchronizationType synchronizationType, bool shouldSyncStatuses);

        void DeleteLocalToAieProjectsMap(Guid localProjectId);

        void DeleteLocalToAieBranchesMap(Guid localProjectId, Guid localBranchId);

        LocalToAieProjectsMap GetLocalToAieProjectsMap(Guid localProjectId);

        bool IsProjectNameAvailable(string projectName);

        IReadOnlyCollection<string> GetFilePatterns();

        void UpdateFilePatterns(IReadOnlyCollection<string> filePatterns);

        void DeleteProjectInternal();


        /// <summary>
        /// Scan settings can be deleted by id or by object, and read one at a time or as a batch by
        /// ids.
        /// </summary>
        void AddScanSettings(ScanSettings scanSettings);
        void DeleteScanSettings(Guid scanSettingsId);
        void DeleteScanSettings(ScanSettings scanSettings);
        void UpdateScanSettings(ScanSettings scanSettings);
        IReadOnlyCollection<ScanSettings> GetScanSettings(IReadOnlyCollection<Guid> scanSettingsIds);
        ScanSettings GetScanSettings(Guid scanSettingsId);

        /// <summary>
        /// A scan result is added together with its ScanSettings; one UpdateScanResult overload
        /// also takes both.
        /// </summary>
        void AddScanResult(ScanResult scanResult, ScanSettings scanSettings);
        /// <summary>
        /// deleteGroup is optional and false in both overloads, so plain calls never request group
        /// deletion.
        /// </summary>
        void DeleteScanResult(Guid scanResultId, bool deleteGroup = false);
        void DeleteScanResult(ScanResult scanResult, bool deleteGroup = false);
        /// <summary>
        /// Takes a count rather than ids, so which results get removed is decided inside the
        /// repository.
        /// </summary>
        void CleanUpScanResults(int maxScanResultsCount);
        void UpdateScanResult(ScanResult scanResult);
        void UpdateScanResultDate(ScanResult scanResult);
        void UpdateScanResult(ScanResult scanResult, ScanSettings scanSettings);
        void UpdateScanResultStatistic(Guid scanResultId, ScanResultStatistic statistic);
        void UpdateScanProgress(Guid scanResultId, ScanProgress progress);
        ScanResult GetScanResult(Guid scanResultId);
        ScanResult GetLastScanResult(Guid branchId);
        ScanResult GetLastScanResult();
        ScanResult GetPreviousScanResult(Guid scanResultId);
        /// <summary>
        /// Chain and previous lookups start from a scan result id; GetNextScanResultIds below
        /// returns ids only.
        /// </summary>
        IReadOnlyCollection<ScanResult> GetScanResultChain(Guid scanResultId);

        void UpsertScanRelatedFiles(ScanRelatedFiles scanRelatedFiles);
        bool DeleteScanRelatedFiles(Guid branchId);
        bool DeleteScanRelatedFiles(ScanRelatedFiles scanRelatedFiles);
        ScanRelatedFiles GetScanRelatedFiles(Guid branchId);

        IReadOnlyCollection<ScanResult> GetScanResults(Guid branchId);

        /// <summary>
        /// Issues are added with a branch id; scan errors are added without one and updated per
        /// scan result id.
        /// </summary>
        void AddIssue(IssueBase issue, Guid branchId);
        void AddIssues(IReadOnlyCollection<IssueBase> issues, Guid branchId);
        void AddScanError(ScanError error);
        void AddScanErrors(IReadOnlyCollection<ScanError> errors);
        void UpdateScanErrors(Guid scanResultId, IReadOnlyCollection<ScanError> errors);
        void DeleteIssue(Guid issueId);
        void DeleteIssue(IssueBase issue);
        void UpdateIssue(IssueBase issue);
        void UpdateIssues(IReadOnlyCollection<IssueBase> issues);
        /// <summary>
        /// Selects issues by hash within one scan result, not by issue id, and applies one
        /// IssueApprovalState to all of them.
        /// </summary>
        void UpdateStatusOfIssues(Guid scanResultId, IEnumerable<string> issueHashes, IssueApprovalState state);
        IReadOnlyCollection<IssueBase> GetIssues(Guid scanResultId);
        /// <summary>
        /// type is a nullable IssueType defaulting to null, so callers may omit it.
        /// </summary>
        IReadOnlyCollection<IssueBase> GetProjectIssues(Guid projectId, IssueType? type = default);
        /// <summary>
        /// GetIssue and GetIssueById share one signature; GetIssueByHash is the lookup by hash
        /// string.
        /// </summary>
        IssueBase GetIssue(Guid issueId);
        IssueBase GetIssueById(Guid issueId);
        IssueBase GetIssueByHash(string hash);
        IReadOnlyCollection<IssueBase> GetApprovedIssues(Guid scanResultId);
        /// <summary>
        /// Discarded hashes are kept per branch, not per scan result, with single and batch add and
        /// delete variants.
        /// </summary>
        IReadOnlyCollection<string> GetDiscardedIssueHashes(Guid branchId);

        void AddDiscardedIssueHash(Guid branchId, string hash);
        void AddDiscardedIssueHashes(Guid branchId, IReadOnlyCollection<string> hashes);
        void DeleteDiscardedIssueHash(Guid branchId, string hash);
        void DeleteDiscardedIssueHashes(Guid branchId, IReadOnlyCollection<string> hashes);

        IReadOnlyCollection<ScanError> GetScanErrors(Guid scanResultId);
        /// <summary>
        /// VFS is written through the Vfs object but deleted, read and checked by scan result id.
        /// </summary>
        void AddVFS(Vfs vfs);

        void UpsertVFS(Vfs vfs);

        void UpdateVFS(Vfs vfs);

        void DeleteVFS(Guid scanResultId);

        Vfs GetVFS(Guid scanResultId);

        bool VfsExists(Guid scanResultId);

        /// <summary>
        /// Policies rules are one raw string; this contract does no parsing of it.
        /// </summary>
        void SavePoliciesRules(string rules);

        string GetPoliciesRules();

        void AddIssueStatistic(IssueStatistic statistic);
        void AddIssueStatistics(IReadOnlyCollection<IssueStatistic> statistics);
        IssueStatistic GetIssueStatistic(Guid scanResultId, IssueBase issue);

        void UpdateIssueStatistic(IssueStatistic statistic);
        /// <summary>
        /// Inserts and updates come as separate sets, so callers must sort statistics into new and
        /// existing before calling.
        /// </summary>
        void UpdateIssueStatistics(IReadOnlyCollection<IssueStatistic> forInsert, IReadOnlyCollection<IssueStatistic> forUpdate, ScanResult scanResult);

        IReadOnlyCollection<IssueStatisticByLevel> GetIssueStatisticsByLevel(IReadOnlyCollection<Guid> scanResultIds, bool? rejected, bool? isSuppressed);

        IReadOnlyCollection<Guid> GetNextScanResultIds(Guid scanResultId);
        void UpsertIssueTypeKeyStatistic(Guid scanResultId, string[] keys);

        /// <summary>
        /// Returns unnamed (int, string) tuples, so callers depend on the element order.
        /// </summary>
        IReadOnlyCollection<(int, string)> GetHashSequences();

        IReadOnlyCollection<IssueStatistic> GetIssueStatistic(Guid scanResultId);

        /// <summary>
        /// Disposable project info takes no key, so it is addressed as a single record of the
        /// project.
        /// </summary>
        void InsertOrReplaceDisposableProjectInfo(DisposableProjectInfo model);
        bool DeleteDisposableProjectInfo();
        DisposableProjectInfo GetDisposableProjectInfo();

        Branch GetBranch(Guid branchId);

        IReadOnlyCollection<Branch> GetBranches();

        bool UpdateBranch(Branch branch);

        /// <summary>
        /// A branch is added together with its SourcesSettings, but UpdateBranch takes the branch
        /// alone.
        /// </summary>
        void AddBranch(Branch branch, SourcesSettings sourcesSettings);

        Branch GetWorkingBranch();
    }
}
