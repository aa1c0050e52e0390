/*
 * Declares the synchronous per-project data-access contract, bound to one ProjectId and
 * disposable. It covers the project record and file patterns, scan settings, scan results and
 * their chain, issues and discarded issue hashes, scan errors, VFS, policy rules, issue statistics
 * and disposable-project info. IProjectRepositoryFactory returns instances from a Project or a
 * Guid. Because the interface extends IDisposable, each instance has a Dispose for its holder to
 * call when done. Methods return plain values rather than Tasks and take no CancellationToken.
 */
#region << Using >>

using System;
using System.Collections.Generic;
using AI.Domain.Statistics;
using Messages.DataContracts;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanError.Abstract;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS.Infrastructure;
using Messages.Enterprise;
using AI.Domain.Scan;
#endregion

namespace Repository.Common
{
    public interface IProjectRepository : IDisposable
    {
        #region << Properties & Methods >>

        /// <summary>
        /// Several methods below still take a project id argument next to this property, such as
        /// UpdateProjectLastSyncDate, GetScanRelatedFiles and GetProjectIssues.
        /// </summary>
        Guid ProjectId { get; }

        #region << Project >>

        Project GetProject();

        /// <summary>
        /// UpdateProject and UpdateProjectName return a bool, while the scan-date and
        /// last-sync-date updates return void.
        /// </summary>
        bool UpdateProject(Project project);

        bool UpdateProjectName(string projectName);

        void UpdateProjectScanDate(Project project);
        void UpdateProjectLastSyncDate(Guid projectId);

        /// <summary>
        /// The upsert takes both the local and the AIE project ids, a StatusesSynchronizationType
        /// and a flag. Delete and get need only the local id.
        /// </summary>
        void UpsertLocalToAieProjectsMap(Guid localProjectId, Guid aieProjectId, 
            StatusesSynchronizationType synchronizationType, bool shouldSyncStatuses);

        void DeleteLocalToAieProjectsMap(Guid localProjectId);
        LocalToAieProjectsMap GetLocalToAieProjectsMap(Guid localProjectId);

        bool IsProjectNameAvailable(string projectName);

        IReadOnlyCollection<string> GetFilePatterns();

        void UpdateFilePatterns(IReadOnlyCollection<string> filePatterns);

        void DeleteProjectInternal();

        /// <summary>
        /// Brings the project's stored data up to the current version (LiteGlobalRepository calls
        /// it on every project it opens).
        /// </summary>
        void UpgradeDatabase();

        #endregion

        #region << ScanSettings >>

        /// <summary>
        /// Scan settings can be deleted by Guid or by object, and read either singly or as a batch
        /// by a collection of ids.
        /// </summary>
        void AddScanSettings(ScanSettings scanSettings);

        void DeleteScanSettings(Guid scanSettingsId);
        void DeleteScanSettings(ScanSettings scanSettings);

        void UpdateScanSettings(ScanSettings scanSettings);

        IReadOnlyCollection<ScanSettings> GetScanSettings(IReadOnlyCollection<Guid> scanSettingsIds);

        ScanSettings GetScanSettings(Guid scanSettingsId);

        #endregion

        #region << ScanResult >>

        /// <summary>
        /// Adding a scan result also takes its ScanSettings, matching AddScanResultAsync in the
        /// async interface.
        /// </summary>
        void AddScanResult(ScanResult scanResult, ScanSettings scanSettings);

        /// <summary>
        /// deleteGroup defaults to false in both overloads, so callers must pass true explicitly to
        /// set it.
        /// </summary>
        void DeleteScanResult(Guid scanResultId, bool deleteGroup = false);
        void DeleteScanResult(ScanResult scanResult, bool deleteGroup = false);

        void CleanUpScanResults(int maxScanResultsCount);

        void UpdateScanResult(ScanResult scanResult);
        void UpdateScanResultDate(ScanResult scanResult);

        /// <summary>
        /// This overload also takes ScanSettings, unlike the single-argument UpdateScanResult
        /// above.
        /// </summary>
        void UpdateScanResult(ScanResult scanResult, ScanSettings scanSettings);
        void UpdateScanResultStatistic(Guid scanResultId, ScanResultStatistic statistic);
        void UpdateScanProgress(Guid scanResultId, ScanProgress progress);

        ScanResult GetScanResult(Guid scanResultId);
        ScanResult GetLastScanResult();

        ScanResult GetPreviousScanResult(Guid scanResultId);

        /// <summary>
        /// Returns a collection for one scan result id, whereas GetPreviousScanResult returns a
        /// single ScanResult.
        /// </summary>
        IReadOnlyCollection<ScanResult> GetScanResultChain(Guid scanResultId);

        #endregion

        #region << ScanRelatedFiles >>

        void UpsertScanRelatedFiles(ScanRelatedFiles scanRelatedFiles);

        /// <summary>
        /// Related files can be deleted by project id or by object, with each delete returning a
        /// bool, and they are read by project id.
        /// </summary>
        bool DeleteScanRelatedFiles(Guid projectId);

        bool DeleteScanRelatedFiles(ScanRelatedFiles scanRelatedFiles);

        ScanRelatedFiles GetScanRelatedFiles(Guid projectId);

        #endregion

        IReadOnlyCollection<ScanResult> GetScanResults();

        #region << Issues >>

        void AddIssue(IssueBase issue);
        void AddIssues(IReadOnlyCollection<IssueBase> issues);

        #endregion

        #region Scan Errors

        void AddScanError(ScanError error);
        void AddScanErrors(IReadOnlyCollection<ScanError> errors);
        void UpdateScanErrors(Guid scanResultId, IReadOnlyCollection<ScanError> errors);

        #endregion

        #region << Issues >>

        void DeleteIssue(Guid issueId);
        void DeleteIssue(IssueBase issue);

        void UpdateIssue(IssueBase issue);
        void UpdateIssues(IReadOnlyCollection<IssueBase> issues);

        /// <summary>
        /// Takes one scan result id, an IEnumerable of issue hashes and a single IssueApprovalState
        /// for the whole batch, so a lazy sequence can be passed.
        /// </summary>
        void UpdateStatusOfIssues(Guid scanResultId, IEnumerable<string> issueHashes, IssueApprovalState state);

        IReadOnlyCollection<IssueBase> GetIssues(Guid scanResultId);

        /// <summary>
        /// type is a nullable IssueType defaulting to null, so callers may omit it.
        /// </summary>
        IReadOnlyCollection<IssueBase> GetProjectIssues(Guid projectId, IssueType? type = null);
        
        /// <summary>
        /// GetIssue and GetIssueById share the same signature: both take a Guid and return one
        /// IssueBase.
        /// </summary>
        IssueBase GetIssue(Guid issueId);

        IssueBase GetIssueById(Guid issueId);

        IssueBase GetIssueByHash( string hash);

        #endregion

        #region << Approved Issues >>

        IReadOnlyCollection<IssueBase> GetApprovedIssues(Guid scanResultId);

        #endregion

        #region << Discarded Issue Hashes >>

        /// <summary>
        /// Discarded hashes take no scan result id when read, added or deleted, either singly or in
        /// batches.
        /// </summary>
        IReadOnlyCollection<string> GetDiscardedIssueHashes();

        void AddDiscardedIssueHash(string hash);
        void AddDiscardedIssueHashes(IReadOnlyCollection<string> hashes);

        void DeleteDiscardedIssueHash(string hash);
        void DeleteDiscardedIssueHashes(IReadOnlyCollection<string> hashes);

        #endregion

        IReadOnlyCollection<ScanError> GetScanErrors(Guid scanResultId);

        /// <summary>
        /// Add, upsert and update take the Vfs object, while delete, read and VfsExists are keyed
        /// by scan result id.
        /// </summary>
        void AddVFS(Vfs vfs);
        void UpsertVFS(Vfs vfs);
        void UpdateVFS(Vfs vfs);
        void DeleteVFS(Guid scanResultId);
        Vfs GetVFS(Guid scanResultId);
        bool VfsExists(Guid scanResultId);
        #region [V2]

        /// <summary>
        /// Policy rules are passed and returned as a single string with no key.
        /// </summary>
        void SavePoliciesRules(string rules);
        string GetPoliciesRules();

        #endregion

        #region << Statistics >>

        #region << IssueStatistics >>

        void AddIssueStatistic(IssueStatistic statistic);

        void AddIssueStatistics(IReadOnlyCollection<IssueStatistic> statistics);

        /// <summary>
        /// Returns one IssueStatistic for a scan result and an issue. The overload further down
        /// returns a collection for a scan result id alone.
        /// </summary>
        IssueStatistic GetIssueStatistic(Guid scanResultId, IssueBase issue);

        void UpdateIssueStatistic(IssueStatistic statistic);

        /// <summary>
        /// Callers split the statistics into forInsert and forUpdate themselves and pass the
        /// ScanResult alongside.
        /// </summary>
        void UpdateIssueStatistics(
            IReadOnlyCollection<IssueStatistic> forInsert,
            IReadOnlyCollection<IssueStatistic> forUpdate,
            ScanResult scanResult);


        /// <summary>
        /// rejected and isSuppressed are nullable bools, so each can be passed as true, false or
        /// null.
        /// </summary>
        IReadOnlyCollection<IssueStatisticByLevel> GetIssueStatisticsByLevel(
            IReadOnlyCollection<Guid> scanResultIds,
            bool? rejected,
            bool? isSuppressed);

        IReadOnlyCollection<Guid> GetNextScanResultIds(Guid scanResultId);
        /// <summary>
        /// Takes the keys as a string array, as UpsertIssueTypeKeyStatisticAsync does in the async
        /// interface.
        /// </summary>
        void UpsertIssueTypeKeyStatistic(Guid scanResultId, string[] keys);

        /// <summary>
        /// Returns named tuples of an int Id and a string Sequence.
        /// </summary>
        IReadOnlyCollection<(int Id, string Sequence)> GetHashSequences();

        IReadOnlyCollection<IssueStatistic> GetIssueStatistic(Guid scanResultId);

        #endregion

        #endregion

        #region << DisposableProjectInfo >>

        /// <summary>
        /// Insert-or-replace takes the model, while delete and get take no key at all.
        /// </summary>
        void InsertOrReplaceDisposableProjectInfo(DisposableProjectInfo model);

        bool DeleteDisposableProjectInfo();

        DisposableProjectInfo GetDisposableProjectInfo();

        #endregion

        #endregion
    }
}
