/*
 * Provides the shared flow for a concrete scan agent, which supplies a flow processor factory and
 * report template lookup. Each public command creates a new flow processor through that factory,
 * passes one request to it and returns the processor's integer exit code. InitReportTemplatesAsync
 * resolves the requested report templates into SelectedReportTemplates, which derived classes can
 * read when they build their processor. The factory is always invoked through Task.Run, so the
 * part of it that runs before its first await executes on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using AI.Domain.Exceptions;
using AI.Domain.Report;
using AI.Domain.Report.Enums;
using AI.Localization;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Helpers;
using AI.ScanAgent.Common.Interfaces;
using Microsoft.Extensions.Logging;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.BaseScanAgent;

public abstract class BaseScanProcessor
{
    private readonly ILocalization _localization;
    protected readonly ILogger _logger;

    protected BaseScanProcessor(ILocalization localization, ILogger logger)
    {
        _localization = localization;
        _logger = logger;
    }

    /// <summary>
    /// Stays null until InitReportTemplatesAsync finds templates; it is left unchanged when no
    /// reports were requested or when the lookup fails.
    /// </summary>
    protected IReadOnlyCollection<ReportTemplate> SelectedReportTemplates { get; set; }

    protected ILocalization Localization => _localization;

    /// <summary>
    /// Implemented by derived classes to build and initialize a processor; the optional parameters
    /// default to no reports folder, no report names, no WAF patch, no server-side saving and no
    /// additional report data.
    /// </summary>
    protected abstract Task<IFlowProcessor> CreateAndInitFlowProcessorAsync(
        SystemPath scanTarget,
        SystemPath fileExclusions,
        SystemPath politicsPath,
        SystemPath reportsFolder = default,
        IReadOnlyCollection<string> reports = null,
        bool generateWafPatch = false,
        bool saveReportsOnServer = false,
        IReadOnlyDictionary<string, string> reportAdditionalData = null);

    protected abstract Task<IReadOnlyCollection<ReportTemplate>> GetReportTemplatesAsync(
        IReadOnlyCollection<ReportType> reportType);

    public async Task<int> RunAsync(
        SystemPath scanTarget,
        SystemPath fileExclusions,
        SystemPath politicsPath,
        string projectName,
        string branchName,
        bool createBranchIfNotExist,
        SystemPath reportsFolder,
        IReadOnlyCollection<string> reports,
        bool generateWafPatch,
        bool saveReportsOnServer,
        bool createProjectIfNotExist,
        IReadOnlyDictionary<string, string> reportAdditionalData)
    {
        // Task.Run unwraps the returned task, so awaiting it yields the initialized processor, and
        // any exception from the factory surfaces here.
        IFlowProcessor flowProcessor = await Task.Run(() => CreateAndInitFlowProcessorAsync(scanTarget, fileExclusions,
            politicsPath, reportsFolder, reports, generateWafPatch,
            saveReportsOnServer, reportAdditionalData));

        // The create flags let the processor add a missing project or branch instead of failing.
        return await flowProcessor.RunByProjectNameAsync(
            projectName: projectName,
            branchName: branchName,
            createBranch: createBranchIfNotExist,
            createProject: createProjectIfNotExist);
    }

    /// <summary>
    /// Passes default for the three paths and keeps every optional default, giving the non-scanning
    /// commands below a processor without a scan target; being parameterless, it can be handed to
    /// Task.Run as a method group.
    /// </summary>
    private Task<IFlowProcessor> CreateAndInitFlowProcessorAsync() => CreateAndInitFlowProcessorAsync(default, default, default);

    public async Task<bool> InitReportTemplatesAsync(CommandParameters commandParameters)
    {
        // With neither a reports folder nor report names, there is nothing to look up and the run
        // may continue.
        if (commandParameters.ReportsFolder.IsEmpty() && commandParameters.Reports.IsNullOrEmpty())
        {
            return true;
        }

        var templateTypes = ReportHelper.GetReportTypes(commandParameters.Reports);

        if (commandParameters.ReportTypeHasBeenSetByUser)
        {
            // The type parsed from the command line is added to the types derived from the report
            // names, so both are looked up together.
            templateTypes.Add(commandParameters.ReportType);
        }

        IReadOnlyCollection<ReportTemplate> templates = await GetReportTemplatesAsync(templateTypes);

        // An empty or null result, or any null entry, fails the whole lookup; the message goes to
        // the console, and ScanConsoleRunner turns false into exit code 11.
        if (templates.IsNullOrEmpty() || templates.Any(x => x == null))
        {
            Console.WriteLine("Invalid --report value. The report template is not found");
            return false;
        }

        SelectedReportTemplates = templates;

        return true;
    }

    /// <summary>
    /// This and the three commands below share one pattern: a default processor with no scan
    /// inputs, followed by a single forwarded request.
    /// </summary>
    public async Task<int> UpdatePolicyAsync(
        string projectName,
        SystemPath policyFilePath)
    {
        IFlowProcessor flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.UpdatePolicyAsync(projectName, policyFilePath);
    }

    public async Task<int> GetScanInfoAsync(Guid projectId, Guid scanResultId)
    {
        IFlowProcessor flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.GetScanInfoAsync(projectId, scanResultId);
    }

    public async Task<int> RunListScansAsync(string projectName)
    {
        IFlowProcessor flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.RunListScansAsync(projectName);
    }

    public async Task<int> RunExportProjectSettingsAsync(string projectName, SystemPath fileName)
    {
        IFlowProcessor flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.RunExportProjectSettingsAsync(projectName, fileName);
    }

    /// <summary>
    /// Left entirely to derived classes, including how they create their processor from the
    /// settings file.
    /// </summary>
    public abstract Task<int> RunWithSettingsFileAsync(
        SystemPath scanTarget,
        SystemPath fileExclusions,
        SystemPath politicsPath,
        SystemPath projectSettingsPath,
        SystemPath reportsFolder,
        IReadOnlyCollection<string> reports,
        bool generateWafPatch,
        bool saveReportsOnServer,
        IReadOnlyDictionary<string, string> reportAdditionalData);
}
