/*
 * Gathers many repository operations behind one async class: mail profiles, global settings, Yara
 * and SAST rules, projects, scan results, report templates, PmPattern entries, and issue metadata
 * and descriptions. The constructor builds six private helpers and two public sub-repositories,
 * all sharing the caller's logger and DbContextFactory. Every method except GetProjectRepository
 * is a single call passed straight to one helper, and the helper's Task is returned without being
 * awaited, so this class adds no logging, error handling or ordering of its own. The four issue
 * events are forwarded to the issue helper, so subscribers attach to it directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Repository.Common;
using Repository.Common.Entities;
using LinqToDB;
using Messages;
using Messages.AI2;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using AI.Enterprise.IssueTracker;
using AI.Mailing.Repository.Contracts;
using Utilities.Common;
using MailProfile = AI.Mailing.Repository.Contracts.MailProfile;

namespace Repository.Sql
{
    public class SqlGlobalRepositoryAsync
        // : IGlobalRepositoryAsync (003) is not declared: see the note in Repository.Sql.csproj
    {
        /// <summary>
        /// Each helper is created once per instance in the constructor and never reassigned, and no
        /// helper is shared with any other instance of this class, even one built with the same
        /// context factory.
        /// </summary>
        private readonly ScanResultRepositoryImpl _scanResultImpl;
        private readonly IssueRepositoryImpl _issueImpl;
        /// <summary>
        /// _statImpl serves only GetScanResultsProjectsAsync here; the other statistics queries go
        /// through StatisticRepository, which builds its own StatisticRepositoryImpl.
        /// </summary>
        private readonly StatisticRepositoryImpl _statImpl;
        private readonly OtherRepositoryImpl _otherImpl;
        private readonly ProjectRepositoryImpl _projectImpl;
        private readonly ReportRepositoryImpl _reportImpl;
        /// <summary>
        /// _logger and _contextFactory are stored only so they can be passed to each
        /// SqlProjectRepositoryAsync that GetProjectRepository builds.
        /// </summary>
        private readonly ILogger _logger;
        private readonly DbContextFactory _contextFactory;

        /// <summary>
        /// The cast to ILogger is what selects the other constructor: without it, overload
        /// resolution would choose this same, more specific overload, and C# rejects a constructor
        /// that calls itself.
        /// </summary>
        public SqlGlobalRepositoryAsync(ILogger<SqlGlobalRepositoryAsync> logger,
                                        DbContextFactory contextFactory)
            : this((ILogger)logger, contextFactory)
        {
        }

        public SqlGlobalRepositoryAsync(ILogger logger,
                                        DbContextFactory contextFactory)
        {
            _logger = logger;
            _contextFactory = contextFactory;
            // All six helpers and both sub-repositories get the same logger and factory. When the
            // typed constructor was used, their log entries carry this class's logger category.
            _issueImpl = new IssueRepositoryImpl(logger, contextFactory);
            _otherImpl = new OtherRepositoryImpl(logger, contextFactory);
            _statImpl = new StatisticRepositoryImpl(logger, contextFactory);
            _projectImpl = new ProjectRepositoryImpl(logger, contextFactory);
            _scanResultImpl = new ScanResultRepositoryImpl(logger, contextFactory);
            _reportImpl = new ReportRepositoryImpl(logger, contextFactory);
            // Both sub-repositories are built here, once, and exposed through get-only properties,
            // so callers always see the same two instances for the life of this object.
            ScanSettingsRepository = new SqlScanSettingsRepositoryAsync(logger, contextFactory);
            ScanResultRepository = new SqlScanResultRepositoryAsync(logger, contextFactory);
        }

        public Task<IReadOnlyCollection<IssueBaseMetadata>> GetIssueMetadatasAsync(CancellationToken cancellationToken)
        {
            return _issueImpl.GetIssueMetadatasAsync(cancellationToken);
        }

        public Task<IReadOnlyCollection<MailProfile>> GetAllMailProfilesAsync(CancellationToken cancellationToken)
        {
            return _otherImpl.GetAllMailProfilesAsync(cancellationToken);
        }

        public Task<MailProfile> GetMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken)
        {
            return _otherImpl.GetMailProfileAsync(mailProfileId, cancellationToken);
        }

        public Task AddMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken)
        {
            return _otherImpl.AddMailProfileAsync(mailProfile, cancellationToken);
        }

        public Task UpdateMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken)
        {
            return _otherImpl.UpdateMailProfileAsync(mailProfile, cancellationToken);
        }

        public Task<Guid> DeleteMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken)
        {
            return _otherImpl.DeleteMailProfileAsync(mailProfileId, cancellationToken);
        }

        /// <summary>
        /// The project helper answers this query, not the helper that stores mail profiles. Nothing
        /// here links it to DeleteMailProfileAsync, so a caller that wants to check usage before
        /// deleting must make both calls itself.
        /// </summary>
        public Task<IReadOnlyCollection<BriefProjectInfo>> GetAllProjectsWhereMailProfileUsedAsync(Guid mailProfileId,
                                                                                                   CancellationToken
                                                                                                       cancellationToken)
        {
            return _projectImpl.GetAllProjectsWhereMailProfileUsedAsync(mailProfileId, cancellationToken);
        }

        public Task SaveGlobalSettingsAsync(GlobalSettings settings, CancellationToken cancellationToken)
        {
            return _otherImpl.SaveGlobalSettingsAsync(settings, cancellationToken);
        }

        public Task<GlobalSettings> GetGlobalSettingsAsync(CancellationToken cancellationToken)
        {
            return _otherImpl.GetGlobalSettingsAsync(cancellationToken);
        }

        public Task SaveYaraRulesAsync(string rules, CancellationToken cancellationToken)
        {
            return _otherImpl.SaveYaraRulesAsync(rules, cancellationToken);
        }

        public Task<string> GetYaraRulesAsync(CancellationToken cancellationToken)
        {
            return _otherImpl.GetYaraRulesAsync(cancellationToken);
        }

        /// <summary>
        /// rules is nullable and is stored per ScanAppType; the two GetSastRulesAsync overloads
        /// below read either one type or all of them.
        /// </summary>
        public Task SaveSastRulesAsync(string? rules, ScanAppType type, CancellationToken cancellationToken)
        {
            return _otherImpl.SaveSastRulesAsync(rules, type, cancellationToken);
        }

        /// <summary>
        /// Reads the rules for one ScanAppType and may yield null. The parameterless overload below
        /// returns a dictionary keyed by ScanAppType instead.
        /// </summary>
        public Task<string?> GetSastRulesAsync(ScanAppType type, CancellationToken cancellationToken)
        {
            return _otherImpl.GetSastRulesAsync(type, cancellationToken);
        }

        public Task<IReadOnlyDictionary<ScanAppType, string>> GetSastRulesAsync(CancellationToken cancellationToken)
        {
            return _otherImpl.GetSastRulesAsync(cancellationToken);
        }

        /// <summary>
        /// Optional parameters must come last in C#, so the token comes before filterProjectIds
        /// here, while the helper takes them in the opposite order. A null filter is passed through
        /// as null.
        /// </summary>
        public Task<IReadOnlyCollection<Project>> GetProjectsAsync(CancellationToken cancellationToken,
                                                                   IReadOnlyCollection<Guid>?
                                                                       filterProjectIds = null)
        {
            return _projectImpl.GetProjectsAsync(filterProjectIds, cancellationToken);
        }

        /// <summary>
        /// Same argument swap as GetProjectsAsync, for the temporary-project query.
        /// </summary>
        public Task<IReadOnlyCollection<Project>> GetTempProjectsAsync(CancellationToken cancellationToken,
                                                                       IReadOnlyCollection<Guid>?
                                                                           filterProjectIds = null)
        {
            return _projectImpl.GetTempProjectsAsync(filterProjectIds, cancellationToken);
        }

        /// <summary>
        /// expirationInterval is passed through unchanged; its unit and how it is compared are set
        /// by the project helper.
        /// </summary>
        public Task<IReadOnlyCollection<Guid>> GetTempProjectIdsAsync(int expirationInterval,
                                                                      CancellationToken cancellationToken)
        {
            return _projectImpl.GetTempProjectIdsAsync(expirationInterval, cancellationToken);
        }

        /// <summary>
        /// Builds a new SqlProjectRepositoryAsync on every call, bound to projectId and sharing
        /// this instance's logger and context factory. Nothing is cached, so two calls with the
        /// same id return two distinct objects.
        /// </summary>
        public SqlProjectRepositoryAsync GetProjectRepository(Guid projectId)
        {
            return new SqlProjectRepositoryAsync(projectId, _logger, _contextFactory);
        }

        public IScanSettingsRepositoryAsync ScanSettingsRepository { get; }

        public IScanResultRepositoryAsync ScanResultRepository { get; }

        public Task<int> GetProjectsCountAsync(CancellationToken cancellationToken)
        {
            return _projectImpl.GetProjectsCountAsync(cancellationToken);
        }

        /// <summary>
        /// isTemp defaults to false and is forwarded unchanged, after the token, which matches the
        /// helper's parameter order.
        /// </summary>
        public Task AddProjectAsync(Project project, IScanSettings scanSettings, CancellationToken cancellationToken,
                                    bool isTemp = false)
        {
            return _projectImpl.AddProjectAsync(project, scanSettings, cancellationToken, isTemp);
        }

        public Task DeleteProjectAsync(Guid projectId, CancellationToken cancellationToken)
        {
            return _projectImpl.DeleteProjectAsync(projectId, cancellationToken);
        }

        /// <summary>
        /// The helper takes isTemp before the token, so the last two arguments are reordered here.
        /// A bool and a CancellationToken cannot be swapped by mistake, because that would not
        /// compile.
        /// </summary>
        public Task<bool> UpdateProjectAsync(Project project, CancellationToken cancellationToken, bool isTemp = false)
        {
            return _projectImpl.UpdateProjectAsync(project, isTemp, cancellationToken);
        }

        public Task<string?> GetProjectNameAsync(Guid projectId, CancellationToken cancellationToken)
        {
            return _projectImpl.GetProjectNameAsync(projectId, cancellationToken);
        }

        public Task<Project?> GetProjectByNameAsync(string name, CancellationToken cancellationToken)
        {
            return _projectImpl.GetProjectByNameAsync(name, cancellationToken);
        }

        public Task<string> GetCorrectNameForNewProjectAsync(string initialName, CancellationToken cancellationToken)
        {
            return _projectImpl.GetCorrectNameForNewProjectAsync(initialName, cancellationToken);
        }

        /// <summary>
        /// Two overloads check existence, one by project name and one by Guid; both go to the
        /// project helper.
        /// </summary>
        public Task<bool> IsProjectExistsAsync(string projectName, CancellationToken cancellationToken)
        {
            return _projectImpl.IsProjectExistsAsync(projectName, cancellationToken);
        }

        public Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken)
        {
            return _projectImpl.IsProjectExistsAsync(projectId, cancellationToken);
        }

        /// <summary>
        /// Both the id and the name are passed to the helper, so the check can treat the project's
        /// own current name differently from a clash with another project.
        /// </summary>
        public Task<bool> IsProjectNameAvailableAsync(Guid projectId, string projectName,
                                                      CancellationToken cancellationToken)
        {
            return _projectImpl.IsProjectNameAvailableAsync(projectId, projectName, cancellationToken);
        }

        public Task<IReadOnlyCollection<IssueDescriptionBase>> GetIssueDescriptionsAsync(CancellationToken
                                                                                            cancellationToken)
        {
            return _issueImpl.GetIssueDescriptionsAsync(cancellationToken);
        }

        /// <summary>
        /// The name here is singular, but it forwards to GetActiveScanResultsAsync and returns a
        /// collection.
        /// </summary>
        public Task<IReadOnlyCollection<ScanResult>> GetActiveScanResultAsync(CancellationToken cancellationToken)
        {
            return _scanResultImpl.GetActiveScanResultsAsync(cancellationToken);
        }

        /// <summary>
        /// Returns named tuples; the element names exist only at compile time, so callers can read
        /// the fields either by name or by position.
        /// </summary>
        public Task<IReadOnlyCollection<(Guid ScanResultId, Guid ProjectId, string ProjectName, ScanProgress ScanProgress)>>
            GetScanResultProjectNamesAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken)
        {
            return _scanResultImpl.GetScanResultProjectNamesAsync(ids, cancellationToken);
        }

        /// <summary>
        /// PolicyState and ScanProgress are nullable in each tuple, unlike
        /// GetScanResultProjectNamesAsync, where ScanProgress is not nullable.
        /// </summary>
        public Task<IReadOnlyCollection<(Guid ScanResultId, string ProjectName, PolicyState?
            PolicyState, ScanProgress? ScanProgress)>> GetProjectStagesAsync(IReadOnlyCollection<Guid> ids,
                                                                             CancellationToken
                                                                                 cancellationToken)
        {
            return _scanResultImpl.GetProjectStagesAsync(ids, cancellationToken);
        }

        public Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(IReadOnlyCollection<Guid> ids,
                                                                         CancellationToken cancellationToken)
        {
            return _scanResultImpl.GetScanResultsAsync(ids, cancellationToken);
        }

        /// <summary>
        /// This scan-result lookup is served by the statistics helper, not the scan-result helper,
        /// and returns TopVulnerabilityProjectsEntity rows.
        /// </summary>
        public Task<IReadOnlyCollection<TopVulnerabilityProjectsEntity>> GetScanResultsProjectsAsync(
            IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken)
        {
            return _statImpl.GetScanResultsProjectsAsync(ids, cancellationToken);
        }

        public Task<IReadOnlyCollection<Guid>> GetNextScanResultIdsAsync(Guid scanResultId,
                                                                         CancellationToken cancellationToken)
        {
            return _scanResultImpl.GetNextScanResultIdsAsync(scanResultId, cancellationToken);
        }

        public Task<IReadOnlyCollection<ReportTemplate>> GetReportTemplatesAsync(CancellationToken cancellationToken)
        {
            return _reportImpl.GetReportTemplatesAsync(cancellationToken);
        }
        /// <summary>
        /// Single-template upsert. SaveReportTemplatesAsync below takes a whole collection, and
        /// DeleteReportTemplateAsync reports through its bool what the helper returns.
        /// </summary>
        public Task UpsertReportTemplateAsync(ReportTemplate template, CancellationToken cancellationToken)
        {
            return _reportImpl.UpsertReportTemplateAsync(template, cancellationToken);
        }

        public Task SaveReportTemplatesAsync(IReadOnlyCollection<ReportTemplate> templates,
                                             CancellationToken cancellationToken)
        {
            return _reportImpl.SaveReportTemplatesAsync(templates, cancellationToken);
        }

        public Task<bool> DeleteReportTemplateAsync(Guid templateId, CancellationToken cancellationToken)
        {
            return _reportImpl.DeleteReportTemplateAsync(templateId, cancellationToken);
        }

        public Task<IReadOnlyCollection<PmPattern>> GetPmPatternsAsync(CancellationToken cancellationToken)
        {
            return _otherImpl.GetPmPatternsAsync(cancellationToken);
        }

        public Task AddPmPatternAsync(PmPattern pattern, CancellationToken cancellationToken)
        {
            return _otherImpl.AddPmPatternAsync(pattern, cancellationToken);
        }

        /// <summary>
        /// Deletion is keyed by the string patternKey, whereas add and update take the whole
        /// PmPattern.
        /// </summary>
        public Task DeletePmPatternAsync(string patternKey, CancellationToken cancellationToken)
        {
            return _otherImpl.DeletePmPatternAsync(patternKey, cancellationToken);
        }

        public Task UpdatePmPatternAsync(PmPattern pattern, CancellationToken cancellationToken)
        {
            return _otherImpl.UpdatePmPatternAsync(pattern, cancellationToken);
        }

        /// <summary>
        /// Add and Update of a metadata entry both wrap the item with
        /// SingleElementCollection.Create and call the same UpsertIssueMetadatasAsync, so at this
        /// level the two differ only in name.
        /// </summary>
        public Task AddIssueMetadataAsync(IssueBaseMetadata issueMetadata, CancellationToken cancellationToken)
        {
            return _issueImpl.UpsertIssueMetadatasAsync(SingleElementCollection.Create(issueMetadata), cancellationToken);
        }

        /// <summary>
        /// The batch form passes the caller's collection straight to the same upsert the
        /// single-item methods use.
        /// </summary>
        public Task AddIssueMetadatasAsync(IReadOnlyCollection<IssueBaseMetadata> issueMetadatas,
                                           CancellationToken cancellationToken)
        {
            return _issueImpl.UpsertIssueMetadatasAsync(issueMetadatas, cancellationToken);
        }

        public Task DeleteIssueMetadataAsync(IssueTypeKey key, CancellationToken cancellationToken)
        {
            return _issueImpl.DeleteIssueMetadataAsync(key, cancellationToken);
        }

        /// <summary>
        /// Identical to AddIssueMetadataAsync; see the note there.
        /// </summary>
        public Task UpdateIssueMetadataAsync(IssueBaseMetadata issueMetadata, CancellationToken cancellationToken)
        {
            return _issueImpl.UpsertIssueMetadatasAsync(SingleElementCollection.Create(issueMetadata), cancellationToken);
        }

        /// <summary>
        /// Descriptions follow the same pattern as metadata: add, batch add and update all reach
        /// UpsertIssueDescriptionsAsync, and delete is keyed by IssueTypeKey.
        /// </summary>
        public Task AddIssueDescriptionAsync(IssueDescriptionBase issueDescription,
                                             CancellationToken cancellationToken)
        {
            return _issueImpl.UpsertIssueDescriptionsAsync(SingleElementCollection.Create(issueDescription), cancellationToken);
        }

        public Task AddIssueDescriptionsAsync(IReadOnlyCollection<IssueDescriptionBase> issueDescriptions,
                                              CancellationToken cancellationToken)
        {
            return _issueImpl.UpsertIssueDescriptionsAsync(issueDescriptions, cancellationToken);
        }

        public Task DeleteIssueDescriptionAsync(IssueTypeKey key, CancellationToken cancellationToken)
        {
            return _issueImpl.DeleteIssueDescriptionAsync(key, cancellationToken);
        }

        public Task UpdateIssueDescriptionAsync(IssueDescriptionBase issueDescription,
                                                CancellationToken cancellationToken)
        {
            return _issueImpl.UpsertIssueDescriptionsAsync(SingleElementCollection.Create(issueDescription), cancellationToken);
        }

        #region Events Management
        /// <summary>
        /// These custom accessors keep no delegate in this class. Each subscription is added to or
        /// removed from the matching event on _issueImpl, so handlers run whenever that helper
        /// raises the event, and removing one requires the same delegate instance that was added.
        /// </summary>
        public event EventHandler<ReadOnlyEventArgs<IssueBaseMetadata>> IssueMetadataUpserted
        {
            add => _issueImpl.IssueMetadataUpserted += value;
            remove => _issueImpl.IssueMetadataUpserted -= value;
        }

        /// <summary>
        /// Forwarded like IssueMetadataUpserted; the handler receives the deleted IssueTypeKey
        /// rather than the entity.
        /// </summary>
        public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueMetadataDeleted
        {
            add => _issueImpl.IssueMetadataDeleted += value;
            remove => _issueImpl.IssueMetadataDeleted -= value;
        }

        public event EventHandler<ReadOnlyEventArgs<IssueDescriptionBase>> IssueDescriptionUpserted
        {
            add => _issueImpl.IssueDescriptionUpserted += value;
            remove => _issueImpl.IssueDescriptionUpserted -= value;
        }

        public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueDescriptionDeleted
        {
            add => _issueImpl.IssueDescriptionDeleted += value;
            remove => _issueImpl.IssueDescriptionDeleted -= value;
        }

        #endregion
    }
}
