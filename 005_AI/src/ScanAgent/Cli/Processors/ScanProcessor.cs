/*
 * Runs a scan described by a project settings file and turns each stage's outcome into a process
 * exit code. RunWithSettingsFileAsync first builds a FlowProcessor with report options and
 * connects the notifications client. It then reads and checks the settings, refreshes the license
 * and validates language licences, pushes the settings to the server, and starts the scan by
 * project name. The notification timeout callback registered in the constructor shares _processor
 * and _commandParameters with that flow. Report templates are fetched from the server in the
 * current UI language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using AI.Domain.Logic.Interfaces;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AI.Enterprise.Contracts;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.Report;
using AI.Enterprise.Security.Jwt;
using AI.License.Common;
using AI.Localization;
using AI.Localization.Contracts;
using AutoMapper;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.Validation;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AI.Domain.Exceptions;
using AI.Domain.Report;
using AI.Domain.Report.Enums;
using AI.Domain.ScanSettings.Enums.Extensions;
using AI.ScanAgent.Cli.BaseScanAgent;
using AI.ScanAgent.Cli.Options;
using AI.ScanAgent.Cli.Services;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Extensions;
using AI.ScanAgent.Common.Interfaces;
using AI.ScanAgent.Common.Options;
using Messages.Exceptions;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.Processors;

internal partial class ScanProcessor : BaseScanProcessor
{
    private readonly ApiClientFacade _apiFacade;
    private readonly ILicenseService _licenseService;
    /// <summary>
    /// Assigned only in CreateAndInitFlowProcessorAsync; the timeout callback can run before that,
    /// so it reads this field null-safely.
    /// </summary>
    private FlowProcessor _processor;
    private readonly IMapper _mapper;
    private readonly CommandParameters _commandParameters;
    private readonly CachedScanStatusService _cachedScanStatusService;
    private readonly LicenseValidator _licenseValidator;
    private readonly ISettingsFileService _settingsFileService;

    public ScanProcessor(
        ILogger<ScanProcessor> logger, ILocalization localization, IOptions<ServerConnectSettings> options,
        ApiClientFacade apiFacade, ITokenReader tokenReader, ILicenseService licenseService, IMapper mapper, ISettingsFileService settingsFileService,
        CommandParameters commandParameters, CachedScanStatusService cachedScanStatusService,
        LicenseValidator licenseValidator)
        : base(localization, logger)
    {
        _apiFacade = apiFacade;
        _licenseService = licenseService;
        // Registers TimeoutEventHandlerAsync, which can stop the processor or switch the run to
        // no-wait mode.
        _apiFacade.InitializeNotifications(tokenReader, options.Value, TimeoutEventHandlerAsync);
        _mapper = mapper;
        _settingsFileService = settingsFileService;
        _commandParameters = commandParameters;
        _cachedScanStatusService = cachedScanStatusService;
        _licenseValidator = licenseValidator;
    }

    protected override async Task<IFlowProcessor> CreateAndInitFlowProcessorAsync(
        SystemPath scanDirectory, SystemPath fileExclusions,
        SystemPath politicsPath, SystemPath reportsFolder = null,
        IReadOnlyCollection<string> reports = null, bool generateWafPatch = false, bool saveReportsOnServer = false, IReadOnlyDictionary<string,string> reportAdditionalData=null)
    {
        _logger.LogInformation("start");
        var options = new List<KeyValuePair<string, string>>();
        // Report options are sent when report names are given, or when a reports folder is given
        // and the run waits for results; in no-wait mode a folder alone adds nothing. Example: no
        // names, folder set, NoWait false gives just "--save-reports-on-server"="True", plus
        // "--waf-patch" if requested.
        if (!reports.IsNullOrEmpty() || (!reportsFolder.IsEmpty() && !_commandParameters.NoWait))
        {
            if (!reports.IsNullOrEmpty())
            {
                // Keys repeat in this list: one "--report" pair per requested name.
                options.AddRange(reports.Select(report => new KeyValuePair<string, string>("--report", report)));
            }
            if (generateWafPatch)
            {
                options.Add(new KeyValuePair<string, string>("--waf-patch", true.ToString()));
            }

            options.Add(new KeyValuePair<string, string>("--save-reports-on-server", true.ToString()));
        }
        if (reportAdditionalData != null)
        {
            // Serialized twice: the inner call yields JSON object text and the outer call wraps it
            // as a JSON string literal. For example, {"a":"b"} becomes "{\"a\":\"b\"}" with the
            // quotes kept.
            options.Add(new KeyValuePair<string, string>("--report-additional-data",
                JsonConvert.SerializeObject(JsonConvert.SerializeObject(reportAdditionalData))));
        }

        // Stored in the field before connecting so that a timeout during ConnectAsync can already
        // stop it.
        _processor = new FlowProcessor(_logger, _apiFacade, _commandParameters.NoWait, options, _commandParameters.Incremental,
            scanDirectory, fileExclusions, politicsPath, reports, reportsFolder, _licenseService, _mapper, _cachedScanStatusService, _licenseValidator);
        try
        {
            await _apiFacade.NotificationsClient.ConnectAsync();
            return _processor;
        }
        catch (TimeoutException e)
        {
            _logger.LogTrace(e.Message);
            throw new InvalidServerUriException();
        }
    }

    public override async Task<int> RunWithSettingsFileAsync(
        SystemPath scanTarget,
        SystemPath fileExclusions,
        SystemPath politicsPath,
        SystemPath projectSettingsPath,
        SystemPath reportsFolder, IReadOnlyCollection<string> reports, bool generateWafPatch, bool saveReportsOnServer, IReadOnlyDictionary<string,string> reportAdditionalData)
    {
        // create scan flow processor
        var processor = await Task.Run(() => CreateAndInitFlowProcessorAsync(scanTarget, fileExclusions, politicsPath, reportsFolder, reports, generateWafPatch, saveReportsOnServer, reportAdditionalData));
        // 1000 marks "no failure yet"; each later stage runs only while the code still holds this
        // value.
        var resultCode = 1000;

        AiprojSettingsFile settings = null;
        try
        {
            // Settings stay null if reading fails; a version mismatch and any other error each map
            // to their own exit code.
            settings = await GetSettingsWithDefaultsAsync(projectSettingsPath);
        }
        catch (InvalidProjectSettingsVersionException e)
        {
            _logger.LogError(e.Message);
            resultCode = (int)ScanAgentExitCode.InvalidProjectSettingsVersion;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "An unexpected error occurred while parsing the settings file");
            resultCode = (int)ScanAgentExitCode.SettingsProcessingError;
        }
        
        // The license refresh and the language licence check run even when reading settings
        // failed; languages is then null.
        await _licenseService.RefreshAsync();

        var languages = settings?
            .ProgrammingLanguages?
            .Select(x => x.ToProgrammingLanguageGroup())
            .ToArray();
        
        await _licenseValidator.ValidateLanguagesLicencesAsync(languages);

        // The three checks are run separately before combining, so every problem is printed or
        // logged in one run.
        if (resultCode == 1000)
        {
            var validSettings = _settingsFileService.ValidateSettings(settings);
            var validProjectName = ValidateProjectName(settings?.ProjectName);
            var validLanguageSpecificSettings = ValidateLanguageSpecificSettings(settings, scanTarget);
            if (!validSettings || !validProjectName || !validLanguageSpecificSettings)
            {
                resultCode = (int) ScanAgentExitCode.InvalidProjectSettingsFromFile;
            }
        }

        if (resultCode == 1000)
        {
            try
            {
                await processor.UpdateProjectSettingsAsync(settings);
            }
            catch (ProjectScanIsAlreadyRunningException e)
            {
                _logger.LogError(e.Message);
                return (int)ScanAgentExitCode.ScanIsAlreadyRunning;
            }

            Console.WriteLine($"Scanning the \"{settings?.ProjectName}\" project");

            // The exit code returned from here is the scan's own result code.
            resultCode = await processor.RunByProjectNameAsync(settings?.ProjectName, settings?.BranchName, _commandParameters.CreateBranchIfNotExist, false, scanOff: _commandParameters.ScanOff);
        }

        return resultCode;
    }

    private async Task<AiprojSettingsFile> GetSettingsWithDefaultsAsync(SystemPath projectSettingsPath)
    {
        // A blank or whitespace-only file throws and is caught by the caller, which then returns a
        // settings error code.
        var json = await projectSettingsPath.ReadAllTextAsync(CancellationToken.None);
        if (string.IsNullOrWhiteSpace(json))
        {
            throw new InvalidSettingsException("Empty settings file");
        }

        return await GetSettingsWithStartupParametersAsync(json);
    }

    private bool ValidateProjectName(string projectName)
    {
        var validationResult = ProjectValidator.ValidateName(projectName);
        // Empty, padded and too-long names each print a hint; any other failure prints only the
        // header.
        if (validationResult != ProjectNameValidationResult.Success)
        {
            Console.WriteLine("Incorrect project name");
            switch (validationResult)
            {
                case ProjectNameValidationResult.Empty:
                    Console.WriteLine("Cannot be empty");
                    break;
                case ProjectNameValidationResult.SpacesAroundTheName:
                    Console.WriteLine("No leading or trailing spaces");
                    break;
                case ProjectNameValidationResult.ExceedsLengthRestriction:
                    Console.WriteLine($"Up to {255} characters");
                    break;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Only a C++ or C# project of Solution type with a solution file set is checked; the file is
    /// resolved against the scan target. Example: target /src with "app.sln" requires /src/app.sln
    /// to exist. Null settings fail.
    /// </summary>
    private bool ValidateLanguageSpecificSettings(AiprojSettingsFile settings, SystemPath scanTarget)
    {
        if (settings == null)
        {
            return false;
        }
        if ((settings.ProgrammingLanguages.Contains(LegacyProgrammingLanguageGroup.CPlusPlus)
             || settings.ProgrammingLanguages.Contains(LegacyProgrammingLanguageGroup.CSharp))
            && settings.DotNetSettings.ProjectType == DotNetProjectType.Solution
            && !settings.DotNetSettings.SolutionFile.IsNullOrEmpty()
            && !scanTarget.Append(settings.DotNetSettings.SolutionFile).Exists())
        {
            _logger.LogError("Invalid {Parent}.{Child} value: NotExist", nameof(settings.DotNetSettings),
                nameof(settings.DotNetSettings.SolutionFile));
            return false;
        }

        return true;
    }

    private async Task TimeoutEventHandlerAsync(Exception e)
    {
        // If the client has dropped the connection, the scan is stopped (nothing happens when no
        // processor exists yet). If it is still connected, the run continues without waiting for
        // results.
        if (!_apiFacade.NotificationsClient.IsConnected)
        {
            _logger.LogError(e, "The notification service is not available: {message}", e.Message);
            await (_processor?.StopAsync() ?? Task.CompletedTask);
        }
        else
        {
            _logger.LogError(e, "The notification service is not available: {message}. Working in the \"no wait\" mode", e.Message);
            _commandParameters.NoWait = true;
        }
    }

    /// <summary>
    /// Templates are requested with the lowercase two-letter language code of the current culture,
    /// e.g. "en" for en-US. UserReport expands to one request per configured user report name;
    /// every other type fetches one template. Results keep the order of reportTypes and are then
    /// mapped to domain templates.
    /// </summary>
    protected override async Task<IReadOnlyCollection<ReportTemplate>> GetReportTemplatesAsync(IReadOnlyCollection<ReportType> reportTypes)
    {
        CultureInfo currentCulture = Localization.CurrentCulture;
        var selectedTemplates = new List<ReportTemplateModel>();

        var cultureLetterCode = currentCulture.TwoLetterISOLanguageName.ToLower();
        foreach (var reportType in reportTypes)
        {
            if (reportType == ReportType.UserReport)
            {
                await AddUserReportTemplatesAsync(selectedTemplates, cultureLetterCode);
            }
            else
            {
                selectedTemplates.Add(await _apiFacade.ProjectApiClient.GetReportTemplateByTypeAsync(cultureLetterCode, reportType));
            }
        }

        return _mapper.Map<IReadOnlyCollection<ReportTemplate>>(selectedTemplates);
    }

    private async Task AddUserReportTemplatesAsync(ICollection<ReportTemplateModel> destination, string cultureLetterCode)
    {
        // Requests go out one at a time, in the order of UserReportNames.
        foreach (var userReportName in _commandParameters.UserReportNames)
        {
            destination.Add(await _apiFacade.ProjectApiClient.GetUserReportTemplateAsync(cultureLetterCode, userReportName));
        }
    }
}
