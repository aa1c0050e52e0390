/*
 * Runs a scan driven by a project settings file and returns a process exit code.
 * RunWithSettingsFileAsync first creates a FlowProcessor and connects the notification client. It
 * then reads the file and merges it with the server-side settings of the named project, refreshes
 * licences and checks language licences. After validating the settings, project name and solution
 * files, it pushes the settings to the server and starts the scan by project name. _processor and
 * the shared CommandParameters are also touched by the notification timeout handler, which either
 * stops the scan or switches to no-wait mode. GetReportTemplatesAsync fetches report templates in
 * the current UI language.
 */
using System.Collections.Frozen;
using System.Collections.Immutable;
using ReportType = Messages.DataContracts.ReportType;
using AI.License.Common;
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.ApiException;
using AI.Domain.API.Error;
using AI.Enterprise.Models.ScanSettings;
using AI.ScanAgent.Cli.BaseScanAgent;
using AI.ScanAgent.Cli.Services;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.ConfigurationOptions;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Interfaces;
using AI.ScanAgent.Common.Options;
using AI.Domain.Exceptions;
using ReportTemplate = Messages.DataContracts.ReportTemplate;
using AI.Domain.ScanSettings;
using AI.Enterprise.Models.License;
using AI.Common.PathUtils;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.Report;
using AI.Enterprise.Security.Jwt;
using AI.Domain.SettingsFile;
using AI.Localization;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.Validation;
using Messages.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AI.Domain.Logic.Interfaces;
using Microsoft.Extensions.Configuration;
using Utilities.Common.Extensions;
using ProjectScanIsAlreadyRunningException = AI.ScanAgent.Common.Exceptions.ProjectScanIsAlreadyRunningException;

namespace AI.ScanAgent.Cli.Processors;

internal class ScanProcessor : BaseScanProcessor
{
    private readonly ApiClientFacade _apiFacade;
    private readonly LicenseValidator _licenseValidator;
    private readonly ILicenseService _licenseService;
    /// <summary>
    /// Not readonly: it is assigned in CreateAndInitFlowProcessorAsync and read by
    /// TimeoutEventHandlerAsync to stop a running scan.
    /// </summary>
    private FlowProcessor _processor;
    private readonly IMapper _mapper;
    private readonly ISettingsFileService _settingsFileService;
    private readonly CachedScanStatusService _cachedScanStatusService;
    private readonly CommandParameters _commandParameters;

    public ScanProcessor(ILogger<ScanProcessor> logger, ILocalization localization, IOptions<ServerConnectSettings> options, ApiClientFacade apiFacade, ITokenReader tokenReader, ILicenseService licenseService, IMapper mapper, ISettingsFileService settingsFileService, CommandParameters commandParameters, CachedScanStatusService cachedScanStatusService, LicenseValidator licenseValidator)
        : base(localization, logger)
    {
        _apiFacade = apiFacade;
        _licenseService = licenseService;
        
        // The timeout handler is registered before any processor exists. If it fires that early,
        // _processor is null and the stop is skipped.
        _apiFacade.InitializeNotifications(tokenReader, options.Value, TimeoutEventHandlerAsync);

        _mapper = mapper;
        _settingsFileService = settingsFileService;
        _commandParameters = commandParameters;
        _cachedScanStatusService = cachedScanStatusService;
        _licenseValidator = licenseValidator;
    }

    /// <summary>
    /// Collects extra scan arguments as ordered key/value pairs, which allows repeated keys such as
    /// several "--report" entries. It then builds the processor and connects the notification
    /// client.
    /// </summary>
    protected override async Task<IFlowProcessor> CreateAndInitFlowProcessorAsync(SystemPath scanDirectory, SystemPath fileExclusions, SystemPath politicsPath, SystemPath reportsFolder = default, IReadOnlyCollection<string> reports = default, bool generateWafPatch = false, bool saveReportsOnServer = false, IReadOnlyDictionary<string, string> reportAdditionalData = default)
    {
        _logger.LogInformation("start");
        List<KeyValuePair<string, string>> extraScanParameters = new();

        // Report arguments are added when report names are given, or when a reports folder is set
        // and the run waits for the result. Example: no names, a folder, NoWait false and no WAF
        // patch gives only "--save-reports-on-server"="True".
        if (!reports.IsNullOrEmpty() || (!reportsFolder.IsEmpty() && !_commandParameters.NoWait))
        {
            if (!reports.IsNullOrEmpty())
                extraScanParameters.AddRange(reports.Select(report => new KeyValuePair<string, string>("--report", report)));

            if (generateWafPatch)
                extraScanParameters.Add(new KeyValuePair<string, string>("--waf-patch", true.ToString()));

            extraScanParameters.Add(new KeyValuePair<string, string>("--save-reports-on-server", true.ToString()));
        }

        if (reportAdditionalData != null)
        {
            // Serialised twice: the dictionary becomes JSON object text, and that text becomes a
            // quoted JSON string. For example, {"a":"b"} is passed as "{\"a\":\"b\"}".
            extraScanParameters.Add(new KeyValuePair<string, string>("--report-additional-data", JsonConvert.SerializeObject(JsonConvert.SerializeObject(reportAdditionalData))));
        }

        // Assigned before connecting, so a timeout raised during ConnectAsync can already reach
        // this processor through the handler.
        _processor = new FlowProcessor(_logger, _apiFacade,_commandParameters.NoWait, extraScanParameters, _commandParameters.Incremental, scanDirectory, fileExclusions, politicsPath, reports, reportsFolder, _licenseService, _mapper, _cachedScanStatusService, _licenseValidator);

        try
        {
            await _apiFacade.NotificationsClient.ConnectAsync();
            
            return _processor;
        }
        catch (TimeoutException exception)
        {
            _logger.LogTrace(exception.Message);
            // A connection timeout is reported to the user as an invalid server address.
            throw new InvalidServerUriException();
        }
    }

    /// <summary>
    /// Each failure maps to its own exit code and stops the run before any server-side settings
    /// change. Parsing, licence and content checks all precede UpdateProjectSettingsAsync.
    /// </summary>
    public override async Task<int> RunWithSettingsFileAsync(SystemPath scanTarget, SystemPath fileExclusions, SystemPath politicsPath, SystemPath projectSettingsPath, SystemPath reportsFolder = default, IReadOnlyCollection<string> reports = default, bool generateWafPatch = false, bool saveReportsOnServer = false, IReadOnlyDictionary<string, string> reportAdditionalData = default)
    {
        var resultCode = ExitCode.Ok;
        // Processor creation and connection happen before the file is read. A connection failure
        // therefore leaves this method as an exception, not as an exit code.
        var processor = await Task.Run(() => CreateAndInitFlowProcessorAsync(scanTarget, fileExclusions, politicsPath, reportsFolder, reports, generateWafPatch, saveReportsOnServer, reportAdditionalData));

        AiprojSettingsFile settings = null;
        try
        {
            settings = await GetSettingsWithDefaultsAsync(projectSettingsPath);
        }
        catch (InvalidProjectSettingsVersionException e)
        {
            _logger.LogError(e.Message);
            resultCode = ExitCode.IncompatibleAiprojVersion;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "An unexpected error occurred while parsing the settings file");
            resultCode = ExitCode.UnhandledException;
        }

        // Licences are refreshed and languages validated even when parsing failed; in that case
        // settings is null, no language is checked and the parsing error's code is returned.
        await _licenseService.RefreshAsync();

        // A null settings object or a null language list both end as an empty array for the
        // licence check.
        var programmingLanguages = settings?.ProgrammingLanguages?
            .Select(x => x.ToProgrammingLanguageGroup())
            .ToArray();
        await _licenseValidator.ValidateLanguagesLicencesAsync(programmingLanguages ?? []);

        if (resultCode == ExitCode.Ok)
        {
            // All three checks are evaluated before the combined test, so each one reports its own
            // problem even when an earlier check failed.
            var isSettingsValid = _settingsFileService.ValidateSettings(settings);
            var isProjectNameValid = ValidateProjectName(settings?.ProjectName);
            var hasAcceptedLanguageSpecificConditions = ValidateLanguageSpecificSettings(settings, scanTarget);
            if (!isSettingsValid || !isProjectNameValid || !hasAcceptedLanguageSpecificConditions)
            {
                resultCode = ExitCode.AiprojectContentError;
            }
        }

        if (resultCode != ExitCode.Ok)
            return (int)resultCode;

        try
        {
            // Pushes the merged settings to the server project. A scan already running on that
            // project ends the run with ActiveScanError.
            await processor.UpdateProjectSettingsAsync(settings);
        }
        catch (ProjectScanIsAlreadyRunningException e)
        {
            _logger.LogError(e.Message);
            return (int)ExitCode.ActiveScanError;
        }

        Console.WriteLine($"Scanning the \"{settings?.ProjectName}\" project");
        return await processor.RunByProjectNameAsync(settings?.ProjectName, scanOff: _commandParameters.ScanOff);
    }

    private async Task<AiprojSettingsFile> GetSettingsWithStartupParametersAsync(string json)
    {
        
        var startupParametersObject = JObject.Parse(json);

        // The project name from the file decides whether server-side settings take part in the
        // merge.
        var projectName = startupParametersObject[StartupParametersHelper.PropertyNames.ProjectName]!.Value<string>();
        ProjectModel projectModel;
        try
        {
            // When the server answers with ProjectNameNotFound, the filter matches and settings
            // are built from the file alone, with a null server model. Other API errors propagate.
            projectModel = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName, default);
        }
        catch (EnterpriseApiException e) when (e.ErrorModel.ErrorCode == ApiErrorType.ProjectNameNotFound)
        {
            // A project that does not exist yet is created from the file alone.
            return StartupParametersHelper.CreateSlaveSettings(startupParametersObject, null, _logger);
        }

        // A project that has no settings on the server is reported as an incompatible settings
        // version.
        if (projectModel?.ProjectSettings == null)
        {
            throw new InvalidProjectSettingsVersionException();
        }
        // The project's current scan settings, fetched by their id, serve as the base that the
        // file's values are applied to.
        var settingsModel = await _apiFacade.ScanSettingsApiClient.GetScanSettingsAsync(projectModel.ProjectSettings.Id);

        var settings = StartupParametersHelper.CreateSlaveSettings(startupParametersObject, settingsModel, _logger);

        return settings;
    }

    private async Task<AiprojSettingsFile> GetSettingsWithDefaultsAsync(SystemPath projectSettingsPath)
    {
        var projectSettingsJson = await projectSettingsPath.ReadAllTextAsync();
        // A whitespace-only file counts as empty.
        if (string.IsNullOrWhiteSpace(projectSettingsJson))
        {
            throw new InvalidSettingsException("Empty settings file");
        }
        return await GetSettingsWithStartupParametersAsync(projectSettingsJson);
    }
    
    /// <summary>
    /// Prints the reason for an invalid name to the console. Any result other than Valid returns
    /// false, including one with no case below, which prints only the header line.
    /// </summary>
    private bool ValidateProjectName(string projectName)
    {
        var result = ProjectValidator.ValidateName(projectName);
        if (result != ProjectNameValidationResult.Valid)
        {
            Console.WriteLine("Incorrect project name");
            switch (result)
            {
                case ProjectNameValidationResult.IsEmpty:
                    Console.WriteLine("Cannot be empty");
                    break;
                case ProjectNameValidationResult.SpacesAtBeginningAndEnding:
                    Console.WriteLine("No leading or trailing spaces");
                    break;
                case ProjectNameValidationResult.InvalidLength:
                    Console.WriteLine($"Up to {255} characters");
                    break;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for null settings. For each .NET language group, it also returns false when
    /// the project type is Solution and the named solution file is missing under the scan target.
    /// Example: scan target /src with SolutionFile "app.sln" fails when /src/app.sln does not
    /// exist. An empty SolutionFile skips the check.
    /// </summary>
    private bool ValidateLanguageSpecificSettings(AiprojSettingsFile settings, SystemPath scanTarget)
    {
        if (settings == null)
        {
            return false;
        }

        var hasLegacyDotNetLanguage = settings.ProgrammingLanguages.Contains(LegacyProgrammingLanguageGroup.WindowsDotNetSourceCode);
        var notExistingWindowsDotNetSolutionFile = hasLegacyDotNetLanguage
                                                   && settings.WindowsDotNetSettings.ProjectType == DotNetProjectType.Solution
                                                   && !settings.WindowsDotNetSettings.SolutionFile.IsNullOrEmpty()
                                                   && !scanTarget.Append(settings.WindowsDotNetSettings.SolutionFile).Exists(); 
        if (hasLegacyDotNetLanguage && notExistingWindowsDotNetSolutionFile)
        {
            _logger.LogError("Invalid {}.{} value: NotExist", nameof(settings.WindowsDotNetSettings), nameof(settings.WindowsDotNetSettings.SolutionFile));
            return false;
        }
        
        var hasNewDotNetLanguage = settings.ProgrammingLanguages.Contains(LegacyProgrammingLanguageGroup.JsaDotNetSourceCode);
        var notExistingJsaSolutionFile = hasNewDotNetLanguage
                                             && settings.JsaDotNetSettings.ProjectType == DotNetProjectType.Solution
                                             && !settings.JsaDotNetSettings.SolutionFile.IsNullOrEmpty()
                                             && !scanTarget.Append(settings.JsaDotNetSettings.SolutionFile).Exists(); 
        if (hasNewDotNetLanguage && notExistingJsaSolutionFile)
        {
            _logger.LogError("Invalid {}.{} value: NotExist", nameof(settings.JsaDotNetSettings), nameof(settings.JsaDotNetSettings.SolutionFile));
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// If the notification client has disconnected, the scan is stopped, or nothing happens when no
    /// processor exists yet. If it is still connected, the run continues and NoWait is set on the
    /// shared CommandParameters, so later readers of that object see no-wait mode.
    /// </summary>
    private async Task TimeoutEventHandlerAsync(Exception e)
    {
        if (!_apiFacade.NotificationsClient.IsConnected)
        {
            _logger.LogError(e,"The notification service is not available: {}", e.Message);
            await (_processor?.StopAsync() ?? Task.CompletedTask);
        }
        else
        {
            _logger.LogError(e, "The notification service is not available: {}. Working in the \"no wait\" mode", e.Message);
            _commandParameters.NoWait = true;
        }
    }
    
    /// <summary>
    /// Each requested type is fetched with the lower-cased two-letter language code of the current
    /// culture, for example "en". UserDefined expands into one template per configured user report
    /// name. The result keeps request order, and a type listed twice is fetched twice.
    /// </summary>
    protected override async Task<IReadOnlyCollection<ReportTemplate>> GetReportTemplatesAsync(IReadOnlyCollection<ReportType> reportTypes)
    {
        var culture = Localization.CurrentCulture;
        var selectedTemplates = new List<ReportTemplateModel>();

        var cultureLetterCode = culture.TwoLetterISOLanguageName.ToLower();
             
        foreach (var reportType in reportTypes)
        {
            if (reportType != ReportType.UserDefined)
            {
                selectedTemplates.Add(await _apiFacade.ProjectApiClient.GetReportTemplateByTypeAsync(cultureLetterCode, reportType));
            }
            else
            {
                await AddUserReportTemplatesAsync(selectedTemplates, cultureLetterCode);
            }
        }

        return _mapper.Map<IReadOnlyCollection<ReportTemplate>>(selectedTemplates);
    }
    
    private async Task AddUserReportTemplatesAsync(ICollection<ReportTemplateModel> destination, string cultureLetterCode)
    {
        foreach (var userReportName in _commandParameters.UserReportNames)
        {
            // Templates are fetched one at a time in the order of UserReportNames.
            destination.Add(await _apiFacade.ProjectApiClient.GetUserReportTemplateAsync(cultureLetterCode, userReportName));
        }
    }
}
