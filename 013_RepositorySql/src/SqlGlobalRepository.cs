/*
 * Offers a blocking, synchronous API over the asynchronous issue, report, project and
 * miscellaneous implementations, each created once in the constructor from the shared logger and
 * context factory. Most members start the matching async call and wait for it with
 * GetAwaiter().GetResult(), which blocks the calling thread and rethrows the original exception
 * rather than an AggregateException. Single-item adds are wrapped in a one-element collection so
 * they reuse the batch upsert methods, and the update methods take that same path. Event members
 * forward subscriptions to the issue implementation, and project-scoped work goes to a new
 * SqlProjectRepository per call.
 */
using System;
using System.Collections.Generic;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Utilities.Common;
using AI.Mailing.Messages.DataContracts;
using Messages.DataContracts.Report;
using Messages.AI2;
using Messages.DataContracts.MobileReports;
#nullable enable
namespace Repository.Sql
{
	public class SqlGlobalRepository // IGlobalRepository (003) is not declared: see the note in Repository.Sql.csproj
	{
		private readonly IssueRepositoryImpl _issueImpl;
		private readonly OtherRepositoryImpl _otherImpl;
		private readonly ProjectRepositoryImpl _projectImpl;
		private readonly ReportRepositoryImpl _reportImpl;
		private readonly ILogger _logger;
		/// <summary>
		/// The logger and context factory are kept past construction only so GetProjectRepository
		/// can build project repositories with the same dependencies.
		/// </summary>
		private readonly DbContextFactory _contextFactory;

		public SqlGlobalRepository(ILogger logger, DbContextFactory contextFactory)
		{
			_logger = logger;
			_contextFactory = contextFactory;
			_issueImpl = new IssueRepositoryImpl(logger, contextFactory);
			_otherImpl = new OtherRepositoryImpl(logger, contextFactory);
			_projectImpl = new ProjectRepositoryImpl(logger, contextFactory);
			_reportImpl = new ReportRepositoryImpl(logger, contextFactory);
		}
		public IReadOnlyCollection<IssueBaseMetadata> GetIssueMetadatas() =>
			_issueImpl.GetIssueMetadatasAsync().GetAwaiter().GetResult();

		/// <summary>
		/// Wraps the item in a one-element collection so the batch upsert also serves single adds,
		/// and the upsert has finished before this method returns.
		/// </summary>
		public void AddIssueMetadata(IssueBaseMetadata issueMetadata) =>
			_issueImpl.UpsertIssueMetadatasAsync(new SingleElementCollection<IssueBaseMetadata>(issueMetadata)).GetAwaiter().GetResult();

		public void AddIssueMetadatas(IReadOnlyCollection<IssueBaseMetadata> issueMetadatas) =>
			_issueImpl.UpsertIssueMetadatasAsync(issueMetadatas).GetAwaiter().GetResult();

		public void DeleteIssueMetadata(IssueTypeKey key) =>
			_issueImpl.DeleteIssueMetadataAsync(key).GetAwaiter().GetResult();

		/// <summary>
		/// Handlers are stored on the issue implementation's event, not on this class, so when they
		/// fire depends on that implementation. Removing a handler must pass the same delegate that
		/// was added.
		/// </summary>
		public event EventHandler<ReadOnlyEventArgs<IssueBaseMetadata>>? IssueMetadataUpserted
		{
			add => _issueImpl.IssueMetadataUpserted += value;
			remove => _issueImpl.IssueMetadataUpserted -= value;
		}

		public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>>? IssueMetadataDeleted
		{
			add => _issueImpl.IssueMetadataDeleted += value;
			remove => _issueImpl.IssueMetadataDeleted -= value;
		}

		/// <summary>
		/// Updating is the same single-item upsert as adding, so a change to AddIssueMetadata
		/// changes updates too.
		/// </summary>
		public void UpdateIssueMetadata(IssueBaseMetadata issueMetadata)
			=> AddIssueMetadata(issueMetadata);

		/// <summary>
		/// Only Key and IssueType are read to build the key, so the object's other fields have no
		/// effect on which entry is deleted. A null argument throws before the delete is started.
		/// </summary>
		public void DeleteIssueMetadata(IssueBaseMetadata issueMetadata) =>
			_issueImpl.DeleteIssueMetadataAsync(new IssueTypeKey(issueMetadata.Key, issueMetadata.IssueType))
				.GetAwaiter()
				.GetResult();

		public IReadOnlyCollection<IssueDescriptionBase> GetIssueDescriptions() =>
			_issueImpl.GetIssueDescriptionsAsync().GetAwaiter().GetResult();

		public void AddIssueDescription(IssueDescriptionBase issueDescription) =>
			_issueImpl.UpsertIssueDescriptionsAsync(new SingleElementCollection<IssueDescriptionBase>(issueDescription)).GetAwaiter().GetResult();

		public void AddIssueDescriptions(IReadOnlyCollection<IssueDescriptionBase> issueDescriptions) =>
			_issueImpl.UpsertIssueDescriptionsAsync(issueDescriptions).GetAwaiter().GetResult();

		public void DeleteIssueDescription(IssueTypeKey key) =>
			_issueImpl.DeleteIssueDescriptionAsync(key).GetAwaiter().GetResult();

		public event EventHandler<ReadOnlyEventArgs<IssueDescriptionBase>>? IssueDescriptionUpserted
		{
			add => _issueImpl.IssueDescriptionUpserted += value;
			remove => _issueImpl.IssueDescriptionUpserted -= value;
		}

		public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>>? IssueDescriptionDeleted
		{
			add => _issueImpl.IssueDescriptionDeleted += value;
			remove => _issueImpl.IssueDescriptionDeleted -= value;
		}

		/// <summary>
		/// Goes through the same single-element upsert as AddIssueDescription.
		/// </summary>
		public void UpdateIssueDescription(IssueDescriptionBase issueDescription)
			=> AddIssueDescription(issueDescription);

		public void DeleteIssueDescription(IssueDescriptionBase issueDescription) =>
			_issueImpl.DeleteIssueDescriptionAsync(new IssueTypeKey(issueDescription.Key, issueDescription.IssueType))
				.GetAwaiter()
				.GetResult();

		public IReadOnlyCollection<ReportTemplate> GetReportTemplates() =>
			_reportImpl.GetReportTemplatesAsync().GetAwaiter().GetResult();

		public void UpsertReportTemplate(ReportTemplate template) =>
			_reportImpl.UpsertReportTemplateAsync(template).GetAwaiter().GetResult();

		public void SaveReportTemplates(IReadOnlyCollection<ReportTemplate> templates) =>
			_reportImpl.SaveReportTemplatesAsync(templates).GetAwaiter().GetResult();

		public bool DeleteReportTemplate(Guid templateId) =>
			_reportImpl.DeleteReportTemplateAsync(templateId).GetAwaiter().GetResult();

		public void SaveGlobalSettings(GlobalSettings settings) =>
			_otherImpl.SaveGlobalSettingsAsync(settings).GetAwaiter().GetResult();

		public GlobalSettings GetGlobalSettings() =>
			_otherImpl.GetGlobalSettingsAsync().GetAwaiter().GetResult();

		public void SaveYaraRules(string rules) => _otherImpl.SaveYaraRulesAsync(rules).GetAwaiter().GetResult();

		public string GetYaraRules() => _otherImpl.GetYaraRulesAsync().GetAwaiter().GetResult();

		/// <summary>
		/// A null rule set is accepted and passed through. The per-type getter below can also
		/// return null, and the parameterless overload returns a dictionary keyed by type whose
		/// values may be null.
		/// </summary>
		public void SaveSastRules(string? rules, ScanAppType type) => _otherImpl.SaveSastRulesAsync(rules, type).GetAwaiter().GetResult();

		public string? GetSastRules(ScanAppType type) => _otherImpl.GetSastRulesAsync(type).GetAwaiter().GetResult();

		public IReadOnlyDictionary<ScanAppType, string?> GetSastRules() => _otherImpl.GetSastRulesAsync().GetAwaiter().GetResult();

		public IReadOnlyCollection<PmPattern> GetPmPatterns() => _otherImpl.GetPmPatternsAsync().GetAwaiter().GetResult();

		public void AddPmPattern(PmPattern pattern) => _otherImpl.AddPmPatternAsync(pattern).GetAwaiter().GetResult();

		public void DeletePmPattern(string patternKey) => _otherImpl.DeletePmPatternAsync(patternKey).GetAwaiter().GetResult();

		public void UpdatePmPattern(PmPattern pattern) => _otherImpl.UpdatePmPatternAsync(pattern).GetAwaiter().GetResult();

		/// <summary>
		/// Deletes by the pattern's Key alone, making the same call as the string overload.
		/// </summary>
		public void DeletePmPattern(PmPattern pattern) => _otherImpl.DeletePmPatternAsync(pattern.Key).GetAwaiter().GetResult();

		public void AddProject(Project project, IScanSettings scanSettings) =>
			_projectImpl.AddProjectAsync(project, scanSettings).GetAwaiter().GetResult();

		public void DeleteProject(Guid projectId) =>
			_projectImpl.DeleteProjectAsync(projectId).GetAwaiter().GetResult();

		/// <summary>
		/// Nothing is cached: each call builds a new repository for the given project id with this
		/// instance's logger and context factory. Nothing here checks that the project exists.
		/// </summary>
		public SqlProjectRepository GetProjectRepository(Guid projectId) =>
			new SqlProjectRepository(projectId, _logger, _contextFactory);

		public string GetCorrectNameForNewProject(string initialName) =>
			_projectImpl.GetCorrectNameForNewProjectAsync(initialName).GetAwaiter().GetResult();

		public bool IsProjectExists(string name) =>
			_projectImpl.IsProjectExistsAsync(name).GetAwaiter().GetResult();

		/// <summary>
		/// Inverts the availability check: if the name is free for that project id the result is
		/// false, and if it is taken the result is true.
		/// </summary>
		public bool IsProjectExistsExcludeProjectId(Guid projectId, string projectName) =>
			!_projectImpl.IsProjectNameAvailableAsync(projectId, projectName).GetAwaiter().GetResult();

		/// <summary>
		/// A null filter, the default, is forwarded unchanged, so how it is treated is up to the
		/// project implementation.
		/// </summary>
		public IReadOnlyCollection<Project> GetProjects(Guid[]? filterProjectIds = null) =>
			_projectImpl.GetProjectsAsync(filterProjectIds).GetAwaiter().GetResult();
		public int GetProjectsCount() =>
			_projectImpl.GetProjectsCountAsync().GetAwaiter().GetResult();
	}
}
