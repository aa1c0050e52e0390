/*
 * Declares the asynchronous global data-access contract. It covers project lookup, creation and
 * removal, mail profiles, SAST rule text per ScanAppType, issue descriptions and metadata,
 * scan-result queries and PM rules, and every method takes a CancellationToken. Because it extends
 * IGlobalRepositoryBase, an implementation also carries the four issue metadata and description
 * events. Work on a single project goes through GetProjectRepository, which returns an
 * IProjectRepositoryAsync directly from a project id rather than as a Task. Scan settings and scan
 * results are reached through the two sub-repository properties.
 */
#region << Using >> 

using AI.Domain.Mailing;
using Messages.DataContracts;
using Messages.DataContracts.Description.Abstract;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.Issue;
using AI.Domain.PmRuleVulnTypes;
using ScanResult = Messages.DataContracts.ScanResult;
using AI.Domain.IssueTracker.Settings;
using Messages.AI2;
using Messages.DataContracts.GlobalSettings;
using AI.Domain.Scan;
using AI.Domain.Statistics;
using Messages.DataContracts.PmTaint;

#endregion

namespace Repository.Common
{
    public interface IGlobalRepositoryAsync : IGlobalRepositoryBase
    {
        #region ML

        Task<IReadOnlyCollection<IssueBaseMetadata>> GetIssueMetadatasAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Returns the same result type as the parameterless overload above, but takes a read-only
        /// collection of string keys to select by.
        /// </summary>
        Task<IReadOnlyCollection<IssueBaseMetadata>> GetIssueMetadatasAsync(IReadOnlyCollection<string> keys,
            CancellationToken cancellationToken);

        #endregion

        /// <summary>
        /// Mail profiles are read all at once, by Guid or by name.
        /// GetAllProjectsWhereMailProfileUsedAsync returns BriefProjectInfo entries for a profile
        /// id, not full Project objects.
        /// </summary>
        Task<IReadOnlyCollection<MailProfile>> GetAllMailProfilesAsync(CancellationToken cancellationToken);
        Task<MailProfile> GetMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken);
        Task<MailProfile> GetMailProfileByNameAsync(string mailProfileName, CancellationToken cancellationToken);
        Task AddMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken);
        Task UpdateMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken);
        /// <summary>
        /// Deletion returns a Guid rather than a bool or a plain Task.
        /// </summary>
        Task<Guid> DeleteMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<BriefProjectInfo>> GetAllProjectsWhereMailProfileUsedAsync(Guid mailProfileId, CancellationToken cancellationToken);

        /// <summary>
        /// SAST rules are passed as one string per ScanAppType. The two getters read either one
        /// type's string or a dictionary keyed by ScanAppType.
        /// </summary>
        Task SaveSastRulesAsync(string rules, ScanAppType type, CancellationToken cancellationToken);
        Task<string> GetSastRulesAsync(ScanAppType type, CancellationToken cancellationToken);
        Task<IReadOnlyDictionary<ScanAppType, string>> GetSastRulesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The optional filterProjectIds defaults to null and sits after the token, so a caller
        /// that filters must pass the token first or name the argument.
        /// </summary>
        Task<IReadOnlyCollection<Project>> GetProjectsAsync(CancellationToken cancellationToken,
            IReadOnlyCollection<Guid> filterProjectIds = null);

        Task<IReadOnlyCollection<Project>> GetDraftProjectsAsync(CancellationToken cancellationToken,
            IReadOnlyCollection<Guid> filterProjectIds = null);

        Task<IReadOnlyCollection<Guid>> GetDraftProjectIdsAsync(int expirationInterval, CancellationToken cancellationToken);
        
        /// <summary>
        /// This overload takes an int expirationInterval and a wereScanned flag, while the overload
        /// below takes only the token.
        /// </summary>
        Task<IReadOnlyCollection<Guid>> GetDisposableProjectIdsAsync(
                int expirationInterval,
                bool wereScanned,
                CancellationToken cancellationToken);   

        Task<IReadOnlyCollection<Guid>> GetDisposableProjectIdsAsync(
            CancellationToken cancellationToken);   

        /// <summary>
        /// Returns the per-project repository synchronously from the id alone. Most of its methods
        /// then take no project id.
        /// </summary>
        IProjectRepositoryAsync GetProjectRepository(Guid projectId);

         Task<Project> GetLastUpdatedLinkedProjectAsync(Guid projectId, CancellationToken cancellationToken);
        /// <summary>
        /// Gets the matching by tags projects asynchronous.
        /// </summary>
        Task<IReadOnlyCollection<Project>> GetMatchingByTagsProjectsAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        /// Takes the project id plus a read-only collection of hash id strings, and returns one
        /// TaggedProjectsWithIssues object rather than a collection.
        /// </summary>
        Task<TaggedProjectsWithIssues> GetMatchingByTagsProjectsWithIssuesAsync(
            Guid projectId,
            IReadOnlyCollection<string> hashIds,
            CancellationToken cancellationToken);

        /// <summary>
        /// Scan settings and scan results are reached through these read-only properties rather
        /// than through methods on this interface.
        /// </summary>
        IScanSettingsRepositoryAsync ScanSettingsRepository { get; }
        IScanResultRepository ScanResultRepository { get; }

        Task<int> GetProjectsCountAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Adding a project takes its ScanSettings in the same call, so callers supply both
        /// together.
        /// </summary>
        Task AddProjectAsync(Project project, ScanSettings scanSettings, CancellationToken cancellationToken);
        Task DeleteProjectAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        /// The update returns a bool, while AddProjectAsync and DeleteProjectAsync return a plain
        /// Task.
        /// </summary>
        Task<bool> UpdateProjectAsync(Project project, CancellationToken cancellationToken);
        Task<string> GetProjectNameAsync(Guid projectId, CancellationToken cancellationToken);

        Task<ProjectType> GetProjectTypeAsync(Guid projectId, CancellationToken cancellationToken);

        Task<Project> GetProjectByNameAsync(string name, CancellationToken cancellationToken);
        /// <summary>
        /// Takes a proposed name and returns a string, unlike the bool-returning existence and
        /// availability checks below.
        /// </summary>
        Task<string> GetCorrectNameForNewProjectAsync(string initialName, CancellationToken cancellationToken);
        /// <summary>
        /// Existence can be checked by project name or by Guid. The availability check takes both a
        /// project id and a name.
        /// </summary>
        Task<bool> IsProjectExistsAsync(string projectName, CancellationToken cancellationToken);
        Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken);
        Task<bool> IsProjectNameAvailableAsync(Guid projectId, string projectName, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<IssueDescriptionBase>> GetIssueDescriptionsAsync(CancellationToken cancellationToken);
        Task<IReadOnlyCollection<IssueDescriptionBase>> GetIssueDescriptionsAsync(IReadOnlyCollection<string> keys,
            CancellationToken cancellationToken);

        Task<IReadOnlyCollection<ScanResult>> GetActiveScanResultAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Returns named tuples so callers read ProjectId, ScanResultId, Name and Progress
        /// directly. Progress is non-nullable here, whereas in GetProjectStagesAsync both
        /// PolicyStatus and Progress are nullable.
        /// </summary>
        Task<IReadOnlyCollection<(Guid ProjectId, Guid ScanResultId, string Name, ScanProgress Progress)>> GetScanResultProjectNamesAsync(IReadOnlyCollection<Guid> ids,
                                                                                                                      CancellationToken cancellationToken);

        Task<IReadOnlyCollection<(Guid ProjectId, string Name, PolicyState? PolicyStatus, ScanProgress? Progress)>> GetProjectStagesAsync(IReadOnlyCollection<Guid> ids,
                                                                                                                      CancellationToken cancellationToken);

        Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<TopVulnerabilityProjects>> GetProjectsWithScanResultsAsync(IReadOnlyCollection<Guid> ids,
                                                                                        CancellationToken cancellationToken);

        /// <summary>
        /// Takes one scan result id and returns a collection of Guids. IProjectRepository declares
        /// a synchronous GetNextScanResultIds with the same shape.
        /// </summary>
        Task<IReadOnlyCollection<Guid>> GetNextScanResultIdsAsync(Guid scanResultId, CancellationToken cancellationToken);

        #region [PM rules]
        /// <summary>
        /// PM rules are keyed by string id, unlike most entities here, which use Guid. The lookup
        /// by vulnerability type takes a Guid.
        /// </summary>
        Task<IReadOnlyCollection<PmRule>> GetPmRulesAsync(IReadOnlyCollection<string> ids, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<PmRule>> GetPmRulesAsync(CancellationToken cancellationToken);
        Task<PmRule> GetPmRuleAsync(string id, CancellationToken cancellationToken);
        Task<PmRule> GetPmRuleByNameAsync(string name, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<PmRule>> GetPmRuleByVulnerTypeIdAsync(Guid id, CancellationToken cancellationToken);
        /// <summary>
        /// Add and update each have single and batch forms. Deletion accepts either the string id
        /// or the PmRule object.
        /// </summary>
        Task AddPmRuleAsync(PmRule pattern, CancellationToken cancellationToken);
        Task AddPmRulesAsync(IReadOnlyCollection<PmRule> patterns, CancellationToken cancellationToken);
        Task DeletePmRuleAsync(string id, CancellationToken cancellationToken);
        Task<bool> IsPmRuleExistsAsync(string id, CancellationToken cancellationToken);
        Task UpdatePmRuleAsync(PmRule pattern, CancellationToken cancellationToken);
        Task UpdatePmRulesAsync(IReadOnlyCollection<PmRule> patterns, CancellationToken cancellationToken);
        Task DeletePmRuleAsync(PmRule pattern, CancellationToken cancellationToken);
        #endregion

        /// <summary>
        /// Takes only an issue Guid, with no project id.
        /// </summary>
        Task<bool> IsIssueExistsAsync(Guid issueId, CancellationToken cancellationToken);
    }
}
