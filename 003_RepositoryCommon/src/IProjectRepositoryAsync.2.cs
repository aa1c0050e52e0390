/*
 * Declares the asynchronous per-project contract returned by
 * IGlobalRepositoryAsync.GetProjectRepository. It has no ProjectId member and most methods take no
 * project id, so the project is fixed by how the instance was obtained. It covers the project and
 * its draft form, scan results, issue reads and updates by id or hash, ticket links per tracker,
 * discarded hashes, policy rules, issue tracker integration settings, statistics, VFS, project
 * name, type and dates, and file patterns. Every method returns a Task and takes a
 * CancellationToken last. Unlike IProjectRepository, it does not extend IDisposable.
 */
#region << Using >>

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.IssueTracker;
using AI.Domain.IssueTracker.Settings;
using AI.Domain.Statistics;
using Messages.DataContracts;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.VFS.Infrastructure;
using Messages.DataContracts.Enums;
#endregion

namespace Repository.Common
{
    public interface IProjectRepositoryAsync
    {
        #region << ProjectId >>

        #region << Project >>

        Task<Project> GetProjectAsync(CancellationToken cancellationToken);

        #endregion

        #region << Draft Project >>

        /// <summary>
        /// Has the same signature as GetProjectAsync and also returns a Project.
        /// </summary>
        Task<Project> GetDraftProjectAsync(CancellationToken cancellationToken);

        #endregion

        #region scanResults

        Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Takes the ScanSettings together with the result, as the synchronous AddScanResult does.
        /// </summary>
        Task AddScanResultAsync(ScanResult scanResult,
            ScanSettings scanSettings,
            CancellationToken cancellationToken);

        #endregion

        #region Issue

        Task<IssueBase> GetIssueAsync(Guid issueId, CancellationToken cancellationToken);

        Task AddIssuesAsync(IReadOnlyCollection<IssueBase> issues, CancellationToken cancellationToken);

        /// <summary>
        /// Selects by one scan result id and an array of hash ids. GetIssueHashAsync and
        /// GetIssuesHashAsync go the other way, from issue id to hash.
        /// </summary>
        Task<IReadOnlyCollection<IssueBase>> GetIssuesByHashIdAsync(Guid scanResultId,
            string[] issueHashIds, CancellationToken cancellationToken);

        Task<string> GetIssueHashAsync(Guid issueId, CancellationToken cancellationToken);

        /// <summary>
        /// The batch form returns a dictionary keyed by issue Guid, with the hash string as the
        /// value.
        /// </summary>
        Task<IReadOnlyDictionary<Guid, string>> GetIssuesHashAsync(IReadOnlyCollection<Guid> issueIds,
            CancellationToken cancellationToken);

        Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(IReadOnlyCollection<Guid> issuesIds,
            CancellationToken cancellationToken);

        Task UpdateIssueAsync(IssueBase issue,
            CancellationToken cancellationToken);

        /// <summary>
        /// Insert takes the whole TicketLink, while remove and get name a link by the pair of issue
        /// id and TrackerType. Insert and remove report a bool, and get returns a single
        /// TicketLink.
        /// </summary>
        Task<bool> InsertLinkedTicketAsync(Guid issueId,
                                           TicketLink ticketLink,
                                           CancellationToken cancellationToken);
        
        Task<bool> RemoveLinkedTicketAsync(Guid issueId,
                                           TrackerType trackerType,
                                           CancellationToken cancellationToken);
        
        Task<TicketLink> GetLinkedTicketAsync(Guid issueId,
                                              TrackerType trackerType,
                                              CancellationToken cancellationToken);

        #endregion
        #region lastScanResult

        /// <summary>
        /// These three reads return one ScanResult each: the last, the last finished, and the
        /// previous one for a given scan result id.
        /// </summary>
        Task<ScanResult> GetLastScanResultAsync(CancellationToken cancellationToken);

        Task<ScanResult> GetLastFinishedScanResultAsync(CancellationToken cancellationToken);

        Task<ScanResult> GetPreviousScanResultAsync(Guid scanResultId,
                                            CancellationToken cancellationToken);

        #endregion

        #region << Discarded Issue Hashes >>

        /// <summary>
        /// As in the synchronous interface, discarded hashes take no scan result id, either singly
        /// or in batches.
        /// </summary>
        Task AddDiscardedIssueHashAsync(string hash, CancellationToken cancellationToken);
        Task AddDiscardedIssueHashesAsync(IReadOnlyCollection<string> hashes, CancellationToken cancellationToken);

        Task DeleteDiscardedIssueHashAsync(string hash, CancellationToken cancellationToken);
        Task DeleteDiscardedIssueHashesAsync(IReadOnlyCollection<string> hashes, CancellationToken cancellationToken);

        #endregion

        Task UpdateIssuesAsync(IReadOnlyCollection<IssueBase> issues,
            CancellationToken cancellationToken);

        #region [V2]

        /// <summary>
        /// Policy rules are one string, saved and read without a key.
        /// </summary>
        Task SavePoliciesRulesAsync(string rules, CancellationToken cancellationToken);

        Task<string> GetPoliciesRulesAsync(CancellationToken cancellationToken);

        #region << IssueTrackerSettings >>

        /// <summary>
        /// Unlike most members here, the collection read takes an explicit projectId. Single
        /// settings are read, updated and deleted by their own Guid, and the default settings have
        /// a separate read with no id.
        /// </summary>
        Task<IReadOnlyCollection<IssueTrackerIntegrationSettings>> GetIssueTrackerIntegrationSettingsCollectionAsync(
            Guid projectId,
            CancellationToken cancellationToken);

        Task<IssueTrackerIntegrationSettings> GetIssueTrackerIntegrationSettingsAsync(
            Guid id,
            CancellationToken cancellationToken);

        Task<IssueTrackerIntegrationSettings> GetDefaultIssueTrackerIntegrationSettingsAsync(
            CancellationToken cancellationToken);

        Task AddIssueTrackerIntegrationSettingsAsync(IssueTrackerIntegrationSettings entity,
            CancellationToken cancellationToken);

        Task UpdateIssueTrackerIntegrationSettingsAsync(IssueTrackerIntegrationSettings entity,
            CancellationToken cancellationToken);

        Task DeleteIssueTrackerIntegrationSettingsAsync(Guid id, CancellationToken cancellationToken);

        #endregion

        #endregion

        #region << Statistics >>

        #region << IssueTypeKeyStatistic >>


        /// <summary>
        /// Both members are keyed by scan result id: the read returns one IssueTypeKeyStatistic,
        /// and the upsert takes the keys as a string array.
        /// </summary>
        Task<IssueTypeKeyStatistic> GetIssueTypeKeyStatisticAsync(
            Guid scanResultId,
            CancellationToken cancellationToken);

        Task UpsertIssueTypeKeyStatisticAsync(
            Guid scanResultId,
            string[] keys,
            CancellationToken cancellationToken);


        #endregion

        #region << ScanResultStatistic >>

        /// <summary>
        /// Statistics are set by scan result id rather than through a ScanResult object.
        /// </summary>
        Task UpdateScanResultStatisticAsync(
            Guid scanResultId,
            ScanResultStatistic statistics,
            CancellationToken cancellationToken);

        #endregion

        #region << IssueStatistics >>

        /// <summary>
        /// Only a batch add of issue statistics is asynchronous here. Single adds and updates are
        /// on IProjectRepository.
        /// </summary>
        Task AddIssueStatisticsAsync(
            IReadOnlyCollection<IssueStatistic> statistics,
            CancellationToken cancellationToken);

        #endregion

        #endregion

        #region << VFS >>
        /// <summary>
        /// Only adding a VFS is asynchronous here. Upsert, update, delete and reads are on
        /// IProjectRepository.
        /// </summary>
        Task AddVFSAsync(Vfs vfs, CancellationToken cancellationToken);
        #endregion

        #region ProjectName / ProjectType
        /// <summary>
        /// Name and type updates return a bool. The last-sync update takes no project id, unlike
        /// the synchronous UpdateProjectLastSyncDate.
        /// </summary>
        Task<bool> UpdateProjectNameAsync(string name, CancellationToken cancellationToken);
        Task<bool> UpdateProjectTypeAsync(ProjectType projectType, CancellationToken cancellationToken);
        Task UpdateProjectScanDateAsync(Project project, CancellationToken cancellationToken);
        Task UpdateProjectLastSyncDateAsync(CancellationToken cancellationToken);
        #endregion
        #region FilePatterns

        Task<IReadOnlyCollection<string>> GetFilePatternsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Replacing file patterns returns a bool here, while the synchronous UpdateFilePatterns
        /// returns void.
        /// </summary>
        Task<bool> UpdateFilePatternsAsync(IReadOnlyCollection<string> patterns,
            CancellationToken cancellationToken);

        #endregion

        #endregion
    }
}
