/*
 * Scan processor for the command-line tool, built on BaseScanProcessor. Its constructor attaches a
 * notification client to the shared ApiClientFacade together with a timeout handler. CreateAsync
 * builds a FlowProcessor with report arguments taken from CommandParameters and then connects
 * notifications. The settings override converts project JSON to the current format and overlays
 * the server's current scan settings. The report template is fetched either by built-in type or by
 * user template name.
 */
using AutoMapper;
using Messages;
using Messages.DataContracts;
using Messages.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Threading.Tasks;
using AI.Common;
using AI.Common.BaseScanAgent;
using AI.Common.Interfaces;
using AI.Common.Options;
using AI.Enterprise.Contracts;
using AI.Enterprise.Security.Jwt;
using AI.Enterprise.Contracts.Model;
using AI.Enterprise.Contracts.Model.ScanSettings;
using AI.Localization;
using AI.Localization.Contracts;
using Newtonsoft.Json;
using AI.ScanAgent.Common.Services;
using AI.Cli.Shell.Services;

namespace AI.Cli.Shell
{
    internal class ScanProcessor : BaseScanProcessor
    {
        private readonly ILogger<ScanProcessor> _logger;
        private readonly ApiClientFacade _apiFacade;
        private readonly global::License.Common.ILicenseService _licenseService;
        /// <summary>
        /// _processor is null until CreateAsync runs, so the timeout handler checks it before
        /// stopping.
        /// </summary>
        private FlowProcessor _processor;
        private readonly IMapper _mapper;

        public ScanProcessor(ILogger<ScanProcessor> logger,
            ILocalization localization,
            IOptions<ServerConnectSettings> options,
            ApiClientFacade apiFacade,
            ITokenReader tokenReader,
            global::License.Common.ILicenseService licenseService,
            IMapper mapper) : base(localization)
        {
            _logger = logger;
            _apiFacade = apiFacade;
            _licenseService = licenseService;
            // The timeout handler is registered before any connect attempt, so failures during
            // ConnectAsync already reach it.
            _apiFacade.InitializeNotifications(tokenReader, options.Value, TimeoutEventHandlerAsync);
            _mapper = mapper;
        }


        public override Task<IFlowProcessor> CreateAsync()
        {
            return CreateAsync(null, null, null, null, false);
        }

        public override async Task<IFlowProcessor> CreateAsync(string scanDirectory, string politicsPath, string reportsFolder = null, string reports = null, bool saveReportsOnServer = false)
        {
            ScanProgressLogAction("start", LogLevel.Information);
            var reportsParameters = new Dictionary<string, string>();
            
            // Report arguments are built only when formats or a folder are given and no-wait mode
            // is off. For example, reports "pdf" with a user-set Unknown type produces "--reports
            // pdf", "--save-reports-on-server True" and "--report-type" set to the user report
            // name.
            if ((!string.IsNullOrWhiteSpace(reports) || !string.IsNullOrEmpty(reportsFolder))
                && !CommandParameters.NoWait)
            {
                if (!string.IsNullOrWhiteSpace(reports))
                {
                    reportsParameters.Add("--reports", reports);
                }
                reportsParameters.Add("--save-reports-on-server", true.ToString());
                if (CommandParameters.ReportTypeHasBeenSetByUser)
                {
                    if (CommandParameters.ReportType == ReportType.Unknown)
                    {
                        reportsParameters.Add("--report-type", CommandParameters.UserReportName);
                    }
                    else
                    {
                        reportsParameters.Add("--report-type", CommandParameters.ReportType.ToString());
                    }
                }
            }

            // The processor is assigned before connecting, so a timeout raised during ConnectAsync
            // can stop it.
            _processor = new FlowProcessor(
                _logger,
                _apiFacade,
                CommandParameters.NoWait,
                reportsParameters,
                CommandParameters.Incremental,
                scanDirectory,
                politicsPath,
                reports,
                reportsFolder,
                _licenseService,
                _mapper);

            // A TimeoutException from connecting is logged at Trace and rethrown as
            // InvalidServerUriException, while other exceptions propagate unchanged.
            try
            {
                await _apiFacade.NotificationsClient.ConnectAsync();
                return _processor;
            }
            catch (System.TimeoutException te)
            {
                _logger.LogTrace(te.Message);
                throw new InvalidServerUriException();
            }
        }

        public override void ScanProgressLogAction(string message, LogLevel messageLogLevel)
        {
            _logger.Log(messageLogLevel, message);
        }

        protected override async Task<AiprojSettingsFile> GetSettingsWithStartupParametersAsync(string json)
        {
            // The JSON is first brought into the aiproj format, so older settings files
            // deserialize into ProjectModel.
            json = CorrectJsonToNewFormatIfNeed(json);

            var projectModel = JsonConvert.DeserializeObject<ProjectModel>(json);
            var currentScanSettings = await _apiFacade.ScanApiClient.GetCurrentScanSettingsAsync();

            // The two-argument Map writes the server's current scan settings into the deserialized
            // project model, and the merged model is then mapped to AiprojSettingsFile.
            var result = _mapper.Map(currentScanSettings, projectModel);
            return _mapper.Map<AiprojSettingsFile>(result);
        }

        private string CorrectJsonToNewFormatIfNeed(string json)
        {
            var aiprojConverter = new AiprojConverter(_logger);
            var settingsFileConverter = new OldSettingsFileToAiprojConverter(_logger, _mapper);
            // The composer receives both the aiproj converter and the converter for the older
            // settings-file format.
            var converter = new ConverterComposer(aiprojConverter, settingsFileConverter);
            return converter.ConvertToAiproj(json);
        }

        /// <summary>
        /// If the notification client is disconnected, the error is logged and the flow is stopped
        /// when one exists. If it is still connected, the run continues with
        /// CommandParameters.NoWait switched on.
        /// </summary>
        private async Task TimeoutEventHandlerAsync(System.Exception e)
        {
            if (!_apiFacade.NotificationsClient.IsConnected)
            {
                var message = $"The notification service is not available: {e.Message}";
                ScanProgressLogAction(message, LogLevel.Error);
                if (_processor != null)
                {
                    await _processor.StopAsync();
                }
            }
            else
            {
                var message = $"The notification service is not available: {e.Message}. Working in the \"no wait\" mode";
                ScanProgressLogAction(message, LogLevel.Error);
                CommandParameters.NoWait = true;
            }
        }

        protected override async Task<ReportTemplate> GetSelectedReportTemplateAsync()
        {
            // The lowercase two-letter culture code, for example "en", selects the template
            // language.
            var language = _localization.CurrentCulture.TwoLetterISOLanguageName.ToLower();
            
            ReportTemplateModel result;
            // ReportType.Unknown means a user-defined template, which is looked up by
            // UserReportName; any other value is a built-in template looked up by type.
            if (CommandParameters.ReportType == ReportType.Unknown)
            {
                result = await _apiFacade.ProjectApiClient.GetUserReportTemplateAsync(language, CommandParameters.UserReportName);
            }
            else
            {
                result = await _apiFacade.ProjectApiClient.GetReportTemplateByTypeAsync(language, CommandParameters.ReportType);
            }

            return _mapper.Map<ReportTemplateModel, ReportTemplate>(result);
        }
    }
}
