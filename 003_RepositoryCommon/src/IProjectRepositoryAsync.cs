/*
 * Asynchronous contract for a project's stored data: the project and its draft, scan results,
 * issues and their hashes, linked tickets, discarded hashes, policies rules, issue tracker
 * integration settings, statistics, VFS, name, type and file patterns. Every member requires a
 * CancellationToken, none of them optional. Project-level calls take no project id, while the
 * integration settings collection is read by an explicit projectId.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.IssueTracker;
using AI.Domain.IssueTracker.Settings;
using Messages.DataContracts;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.VFS.Infrastructure;

namespace Repository.Common
{
    public interface IProjectRepositoryAsync
    {
        Task<Project> GetProjectAsync(CancellationToken cancellationToken);
        /// <summary>
        /// The draft is read separately but through the same Project type.
        /// </summary>
        Task<Project> GetDraftProjectAsync(CancellationToken cancellationToken);

        Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(Guid branchId, CancellationToken cancellationToken);

        /// <summary>
        /// As in IProjectRepository, a scan result is added together with its ScanSettings.
        /// </summary>
        Task AddScanResultAsync(ScanResult scanResult, ScanSettings scanSettings, CancellationToken cancellationToken);

        Task<IssueBase> GetIssueAsync(Guid issueId, CancellationToken cancellationToken);

        Task AddIssuesAsync(IReadOnlyCollection<IssueBase> issues, Guid branchId, CancellationToken cancellationToken);
        /// <summary>
        /// Looks up several issues by hash inside one scan result in a single call.
        /// </summary>
        Task<IReadOnlyCollection<IssueBase>> GetIssuesByHashIdAsync(Guid scanResultId, string[] issueHashIds, CancellationToken cancellationToken);
        Task<string> GetIssueHashAsync(Guid issueId, CancellationToken cancellationToken);
        /// <summary>
        /// Batch form of GetIssueHashAsync; the dictionary is keyed by issue id so callers can
        /// match each hash to its issue.
        /// </summary>
        Task<IReadOnlyDictionary<Guid, string>> GetIssuesHashAsync(IReadOnlyCollection<Guid> issueIds, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(IReadOnlyCollection<Guid> issuesIds, CancellationToken cancellationToken);
        /// <summary>
        /// Keys are branch names and values are long counters tied to the given issue.
        /// </summary>
        Task<IReadOnlyDictionary<string, long>> GetBranchNamesWithIssueCountersAsync(Guid issueId, CancellationToken cancellationToken);
        Task UpdateIssueAsync(IssueBase issue, CancellationToken cancellationToken);
        /// <summary>
        /// Linked tickets are addressed by issue id plus TrackerType; insert and remove report a
        /// bool outcome.
        /// </summary>
        Task<bool> InsertLinkedTicketAsync(Guid issueId, TicketLink ticketLink, CancellationToken cancellationToken);
        Task<bool> RemoveLinkedTicketAsync(Guid issueId, TrackerType trackerType, CancellationToken cancellationToken);
        Task<TicketLink> GetLinkedTicketAsync(Guid issueId, TrackerType trackerType, CancellationToken cancellationToken);
        /// <summary>
        /// Both latest-result lookups here need a branch id, unlike the synchronous contract, which
        /// also has a parameterless one.
        /// </summary>
        Task<ScanResult> GetLastScanResultAsync(Guid branchId, CancellationToken cancellationToken);
        Task<ScanResult> GetLastFinishedScanResultAsync(Guid branchId, CancellationToken cancellationToken);
        Task<ScanResult> GetPreviousScanResultAsync(Guid scanResultId, CancellationToken cancellationToken);
        /// <summary>
        /// Discarded hashes are branch-scoped, with single and batch add and delete variants.
        /// </summary>
        Task AddDiscardedIssueHashAsync(Guid branchId, string hash, CancellationToken cancellationToken);
        Task AddDiscardedIssueHashesAsync(Guid branchId, IReadOnlyCollection<string> hashes, CancellationToken cancellationToken);
        Task DeleteDiscardedIssueHashAsync(Guid branchId, string hash, CancellationToken cancellationToken);
        Task DeleteDiscardedIssueHashesAsync(Guid branchId, IReadOnlyCollection<string> hashes, CancellationToken cancellationToken);

        Task UpdateIssuesAsync(IReadOnlyCollection<IssueBase> issues, CancellationToken cancellationToken);

        /// <summary>
        /// Rules are one raw string; this contract does no parsing of it.
        /// </summary>
        Task SavePoliciesRulesAsync(string rules, CancellationToken cancellationToken);
        Task<string> GetPoliciesRulesAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Integration settings are listed per project but fetched, updated and deleted by their
        /// own id, while the default is fetched with no key.
        /// </summary>
        Task<IReadOnlyCollection<IssueTrackerIntegrationSettings>> GetIssueTrackerIntegrationSettingsCollectionAsync(Guid projectId, CancellationToken cancellationToken);
        Task<IssueTrackerIntegrationSettings> GetIssueTrackerIntegrationSettingsAsync(Guid id, CancellationToken cancellationToken);
        Task<IssueTrackerIntegrationSettings> GetDefaultIssueTrackerIntegrationSettingsAsync(CancellationToken cancellationToken);
        Task AddIssueTrackerIntegrationSettingsAsync(IssueTrackerIntegrationSettings entity, CancellationToken cancellationToken);
        Task UpdateIssueTrackerIntegrationSettingsAsync(IssueTrackerIntegrationSettings entity, CancellationToken cancellationToken);
        Task DeleteIssueTrackerIntegrationSettingsAsync(Guid id, CancellationToken cancellationToken);
        /// <summary>
        /// Shares the scan result id key with UpsertIssueTypeKeyStatisticAsync, which writes the
        /// keys as a plain string array.
        /// </summary>
        Task<IssueTypeKeyStatistic> GetIssueTypeKeyStatisticAsync(Guid scanResultId, CancellationToken cancellationToken);
        Task UpsertIssueTypeKeyStatisticAsync(Guid scanResultId, string[] keys, CancellationToken cancellationToken);

        /// <summary>
        /// Statistics are written per scan result id rather than through a ScanResult object.
        /// </summary>
        Task UpdateScanResultStatisticAsync(Guid scanResultId, ScanResultStatistic statistics, CancellationToken cancellationToken);

        /// <summary>
        /// Adds statistics in a batch; no single-item or update variant exists in this contract.
        /// </summary>
        Task AddIssueStatisticsAsync(IReadOnlyCollection<IssueStatistic> statistics, CancellationToken cancellationToken);

        /// <summary>
        /// Update VFS instance if it has been previously added to repository. Otherwise it will be added.
        /// </summary>
        /// <param name="vfs"> Instance of VFS model.</param>
        Task AddVFSAsync(Vfs vfs, CancellationToken cancellationToken);

        /// <summary>
        /// Updates project's name.
        /// </summary>
        /// <param name="name"> New name of the project. </param>
        /// <returns> True if the project name has really been updated, ortherwise false because the name has not realy been updated for example because there is another project with the same name. </returns>
        Task<bool> UpdateProjectNameAsync(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Updates project's type.
        /// </summary>
        /// <param name="projectType">New project type.</param>
        /// <returns>True if the project type has been updated, otherwise false.</returns>
        Task<bool> UpdateProjectTypeAsync(ProjectType projectType, CancellationToken cancellationToken);

        /// <summary>
        ///  Gets specific file patterns.
        /// </summary>
        Task<IReadOnlyCollection<string>> GetFilePatternsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Updates file patterns.
        /// </summary>
        Task<bool> UpdateFilePatternsAsync(IReadOnlyCollection<string> patterns, CancellationToken cancellationToken);
    }
}
