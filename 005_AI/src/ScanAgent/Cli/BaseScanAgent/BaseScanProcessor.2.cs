/*
 * Base class for the scan commands. Each public command builds a flow processor through the
 * abstract factory method inside Task.Run, forwards its arguments to that processor and returns
 * the processor's integer result. InitReportTemplatesAsync resolves report templates separately
 * and keeps them in SelectedReportTemplates for derived classes. ScanConsoleRunner calls it before
 * any other command. Subclasses decide how the processor is built, how templates are fetched and
 * how a run with a settings file works.
 */
using AI.Common.PathUtils;
using AI.Domain.Exceptions;
using Messages.DataContracts;
using AI.Localization;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Helpers;
using AI.ScanAgent.Common.Interfaces;
using Messages.Exceptions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.BaseScanAgent;

public abstract partial class BaseScanProcessor
{
    private readonly ILocalization _localization;
    protected readonly ILogger _logger;

    protected BaseScanProcessor(ILocalization localization, ILogger logger)
    {
        _localization = localization;
        _logger = logger;
    }

    /// <summary>
    /// Stays unset until InitReportTemplatesAsync finds a complete set of templates. It is left
    /// unchanged when no report was requested or the lookup fails.
    /// </summary>
    protected IReadOnlyCollection<ReportTemplate> SelectedReportTemplates { get; set; }
    protected ILocalization Localization => _localization;

    /// <summary>
    /// Builds a ready processor from the scan inputs. The optional parameters let the parameterless
    /// overload pass defaults for commands that need no scan input.
    /// </summary>
    protected abstract Task<IFlowProcessor> CreateAndInitFlowProcessorAsync(
            SystemPath scanTarget,
            SystemPath fileExclusions,
            SystemPath politicsPath,
            SystemPath reportsFolder = default,
            IReadOnlyCollection<string> reports = null, 
            bool generateWafPatch = false,
            bool saveReportsOnServer = false,
            IReadOnlyDictionary<string,string> reportAdditionalData = null);

    protected abstract Task<IReadOnlyCollection<ReportTemplate>> GetReportTemplatesAsync(IReadOnlyCollection<ReportType> reportType);
        
    public async Task<int> RunAsync(
        SystemPath scanTarget,
        SystemPath fileExclusions,
        SystemPath politicsPath,
        string projectName,
        SystemPath reportsFolder,
        IReadOnlyCollection<string> reports,
        bool generateWafPatch,
        bool saveReportsOnServer,
        bool createProjectIfNotExist,
        IReadOnlyDictionary<string,string> reportAdditionalData)
    {
        // Task.Run with an async delegate returns the unwrapped processor task, so a single await
        // yields the processor, and any synchronous start of the factory runs on the thread pool.
        var flowProcessor = await Task.Run(
            () => CreateAndInitFlowProcessorAsync(
                    scanTarget,
                    fileExclusions,
                    politicsPath,
                    reportsFolder,
                    reports, 
                    generateWafPatch, 
                    saveReportsOnServer,
                    reportAdditionalData));

        // The two trailing flags are fixed to false on this plain scan path; only the project name
        // and the create-if-missing choice come from the caller.
        return await flowProcessor.RunByProjectNameAsync(projectName, createProjectIfNotExist, false, false);
    }

    /// <summary>
    /// Overload for commands that only query or update the server: every scan input is default and
    /// both flags are false. Its method-group form lets Task.Run take it directly.
    /// </summary>
    private Task<IFlowProcessor> CreateAndInitFlowProcessorAsync()
        => CreateAndInitFlowProcessorAsync(default, default, default, default, default, false, false, default);

    public async Task<bool> InitReportTemplatesAsync(CommandParameters commandParameters)
    {
        // With neither a reports folder nor report names there is nothing to resolve, so it
        // reports success without touching SelectedReportTemplates.
        if (commandParameters.ReportsFolder.IsEmpty() && commandParameters.Reports.IsNullOrEmpty())
        {
            return true;
        }

        var reportTypes = ReportHelper.GetReportTypes(commandParameters.Reports);

        // The parsed type is added to the types taken from names only when the user passed report
        // values.
        if (commandParameters.ReportTypeHasBeenSetByUser)
        {
            reportTypes.Add(commandParameters.ReportType);
        }

        var selectedReportTemplates = await GetReportTemplatesAsync(reportTypes);

        // A null or empty result, or one with a null entry, means a requested template was not
        // found. The message goes to the console, and false makes the runner return 11.
        if (selectedReportTemplates.IsNullOrEmpty() || selectedReportTemplates.Any(x => x is null))
        {
            Console.WriteLine("Invalid --report value. The report template is not found");
            return false;
        }

        SelectedReportTemplates = selectedReportTemplates;

        return true;
    }

    public async Task<int> UpdatePolicyAsync(string projectName, SystemPath policyFilePath)
    {
        var flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.UpdatePolicyAsync(projectName, policyFilePath);
    }

    public async Task<int> GetScanInfoAsync(Guid projectID, Guid scanResultID)
    {
        var flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.GetScanInfoAsync(projectID, scanResultID);
    }

    public async Task<int> RunListScansAsync(string projectName)
    {
        var flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.RunListScansAsync(projectName);
    }

    public async Task<int> RunExportProjectSettingsAsync(string projectName, SystemPath fileName)
    {
        var flowProcessor = await Task.Run(CreateAndInitFlowProcessorAsync);

        return await flowProcessor.RunExportProjectSettingsAsync(projectName, fileName);
    }

    public abstract Task<int> RunWithSettingsFileAsync(
        SystemPath scanTarget,
        SystemPath fileExclusions,
        SystemPath politicsPath,
        SystemPath projectSettingsPath,
        SystemPath reportsFolder,
        IReadOnlyCollection<string> reports,
        bool generateWafPatch,
        bool saveReportsOnServer,
        IReadOnlyDictionary<string,string> reportAdditionalData);
}
