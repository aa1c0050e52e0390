/*
 * Runs one command-line invocation. It first normalizes the scan target and other paths in the
 * shared CommandParameters, then validates the report, exclusion and settings inputs. It then
 * picks one BaseScanProcessor operation by testing flag combinations in a fixed order, and falls
 * through to a full scan if none match. Every exception is mapped to an integer exit code, which
 * is logged at a level chosen by ExitCodes and returned. UpdatePaths must run before DoWorkAsync
 * because the later checks and calls read the paths it rewrites.
 */
using AI.Common.PathUtils;
using AI.Domain.Exceptions;
using Messages.DataContracts;
using AI.ScanAgent.Common;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using Messages.Exceptions;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.BaseScanAgent;

public class ScanConsoleRunner
{
    private readonly ILogger _logger;
    private readonly BaseScanProcessor _baseScanProcessor;
    /// <summary>
    /// Set by RunAsync, then read and rewritten by UpdatePaths, DoWorkAsync and
    /// RunWithoutScanTarget, so a runner works on one parameter set at a time.
    /// </summary>
    private CommandParameters _commandParameters;

	/// <summary>
	/// Constructor taking the typed logger; it forwards to the constructor that takes a plain
	/// ILogger.
	/// </summary>
	public ScanConsoleRunner(ILogger<ScanConsoleRunner> logger, BaseScanProcessor baseScanProcessor):
		this ((ILogger)logger, baseScanProcessor) {}

    public ScanConsoleRunner(ILogger logger, BaseScanProcessor baseScanProcessor)
    {
        _logger = logger;
        _baseScanProcessor = baseScanProcessor;
    }

    public async Task<int> RunAsync(CommandParameters commandParameters)
    {
        int exitCodeNum;

        _commandParameters = commandParameters;

        _logger.LogInformation("Running");

#pragma warning disable IDE0004
        // The catch order matters. Cancellation, an invalid server URI and access denial each get
        // a fixed code. An EnvironmentExitException found in the exception supplies its own code.
        // Only the remaining exceptions are logged with a description derived from the code.
        try
        {
            UpdatePaths(_commandParameters.NeedRestoreSources);

            exitCodeNum = await DoWorkAsync();
        }
        catch (Exception ex) when (ex.IsCanceledException())
        {
            exitCodeNum = 100;
        }
        catch (InvalidServerUriException)
        {
            exitCodeNum = 25;
        } 
        catch (UnauthorizedAccessException)
        {
            exitCodeNum = 29;
        }
        catch (Exception ex) when (ex.TryGetExceptionOfType(out EnvironmentExitException envEx))
        {
            exitCodeNum = envEx.ExitCode;
        }
        catch (Exception ex)
        {
            // Only this path logs the exception itself; the other cases log just the final
            // exit-code line.
            exitCodeNum = ex.GetErrorExitCode();

            _logger.LogError(ex, ExitCodes.GetDescription(exitCodeNum));
        }
#pragma warning restore IDE0004

        // Every path ends here, so each run logs its exit code with the level ExitCodes picks for
        // that code.
        _logger.Log(ExitCodes.GetLogLevel(exitCodeNum), "Exit code {}: {}", exitCodeNum, ExitCodes.GetDescription(exitCodeNum));

        return exitCodeNum;
    }

    /// <summary>
    /// Makes a valid scan target absolute. With source restoring on, existence is not checked and a
    /// trailing slash is always added. Otherwise a missing target throws, and only a directory gets
    /// the slash.
    /// </summary>
    private void UpdatePaths(bool useSourceRestoring)
    {
        var scanTarget = _commandParameters.ScanTarget;

        if (scanTarget.IsValid())
        {
            scanTarget = scanTarget.GetFullPath();

            if (!useSourceRestoring)
            {
                if (!scanTarget.Exists(out var isDirectory))
                {
                    throw new MyDirectoryNotFoundException(scanTarget);
                }

                if (isDirectory)
                {
                    scanTarget = scanTarget.EnsureTrailingSlash();
                }
            }
            else
            {
                scanTarget = scanTarget.EnsureTrailingSlash();
            }
        }

        // An empty target falls back to the working directory, unless that is the agent's own
        // folder and the command needs a target. For example, from the agent directory --status
        // alone passes, but a plain scan throws.
        if (scanTarget.IsEmpty())
        {
            var currentAbsolutePath = SystemPath.GetCurrentDirectory().GetFullPath();
            var agentPath = SystemPath.GetExecutingDirectory().GetFullPath();

            if (agentPath.Equals(currentAbsolutePath) && !RunWithoutScanTarget())
            {
                throw new InvalidSettingsException("Can't use agent directory as scan target");
            }

            scanTarget = currentAbsolutePath.EnsureTrailingSlash();
        }

        // Commands that need no target leave ScanTarget as parsed, so the fallback directory is
        // stored only for commands that scan.
        if (!RunWithoutScanTarget())
        {
            _logger.LogTrace("Scan target path is setup as '{}'", scanTarget);

            _commandParameters.ScanTarget = scanTarget;
        }

        // The settings and reports paths become absolute whatever the command.
        _commandParameters.ProjectSettingsPath = _commandParameters.ProjectSettingsPath.GetFullPath();
        _commandParameters.ReportsFolder = _commandParameters.ReportsFolder.GetFullPath();
    }

    private async Task<int> DoWorkAsync()
    {
        // Template lookup runs first for every command, and a failure returns 11 before any other
        // check.
        if (!await _baseScanProcessor.InitReportTemplatesAsync(_commandParameters))
        {
            return 11;
        }
        
        // Requesting reports in any form needs a local reports folder unless reports are saved on
        // the server; otherwise the result is 9.
        if (!_commandParameters.Reports.IsNullOrEmpty() || !_commandParameters.UserReportNames.IsNullOrEmpty() || _commandParameters.ReportTypeHasBeenSetByUser)
        {
            if (!_commandParameters.SaveReportsOnServer && _commandParameters.ReportsFolder.IsEmpty())
            {
                _logger.LogError("Invalid value for the {} parameter", "--reports-folder");
                return 9;
            }
        }

        // A given exclusions file must exist and be readable, or the result is 40 without a log
        // line here.
        if (!_commandParameters.FileExclusionsPath.IsEmpty())
        {
            if (!_commandParameters.FileExclusionsPath.FileExists() || !_commandParameters.FileExclusionsPath.IsFileReadable())
            {
                return 40;
            }
        }

        // A project settings file overrides everything below: it must exist (otherwise 8), and
        // then the settings-file run handles the whole command.
        if (!_commandParameters.ProjectSettingsPath.IsEmpty())
        {
            if (!_commandParameters.ProjectSettingsPath.FileExists())
            {
                _logger.LogError("Invalid value for the --project-settings-file parameter. Settings file not exists: {}", _commandParameters.ProjectSettingsPath);

                return 8;
            }

            return await _baseScanProcessor.RunWithSettingsFileAsync(
                    _commandParameters.ScanTarget, 
                    _commandParameters.FileExclusionsPath,
                    _commandParameters.PoliticsPath, 
                    _commandParameters.ProjectSettingsPath,
                    _commandParameters.ReportsFolder,
                    _commandParameters.Reports,
                    _commandParameters.GenerateWafPatch,
                    _commandParameters.SaveReportsOnServer,
                    _commandParameters.ReportAdditionalData);
        }

        // Branch order decides precedence: status with both IDs, then policy update, then an
        // existing scan result, listing, export, and finally a full scan. For example, --status
        // with both IDs never reaches the scan-result branch, although it matches that branch too.
        if (_commandParameters.Status &&  
            _commandParameters.ProjectId != null &&
            _commandParameters.ScanResultId != null)
        {
            return await _baseScanProcessor.GetScanInfoAsync(_commandParameters.ProjectId.Value, _commandParameters.ScanResultId.Value);
        }

        // A policy update needs a project name, a policy file and scanning switched off. A missing
        // policy file returns 30.
        if (!string.IsNullOrWhiteSpace(_commandParameters.ProjectName) && 
            !_commandParameters.PolicySettingsPath.IsEmpty() &&
            _commandParameters.ScanOff)
        {
            if (!_commandParameters.PolicySettingsPath.FileExists())
            {
                _logger.LogError("Invalid value for the --policy-settings-file parameter. Policy settings file does not exist: {}", _commandParameters.PolicySettingsPath);

                return 30;
            }

            return await _baseScanProcessor.UpdatePolicyAsync(_commandParameters.ProjectName, _commandParameters.PolicySettingsPath);
        }
        
        // Both IDs without --status run against an existing scan result instead of starting a new
        // scan.
        if (_commandParameters.ProjectId != null &&
            _commandParameters.ScanResultId != null)
        {
            return await _baseScanProcessor.RunByExistsScanResultAsync(
                _commandParameters.ScanTarget,
                _commandParameters.PoliticsPath, 
                _commandParameters.ProjectId.Value, 
                _commandParameters.ScanResultId.Value, 
                _commandParameters.ReportsFolder,
                _commandParameters.Reports,
                _commandParameters.SaveReportsOnServer,
                _commandParameters.ReportAdditionalData);
        }

        if (_commandParameters.ListScanResults && !string.IsNullOrEmpty(_commandParameters.ProjectName))
        {
            return await _baseScanProcessor.RunListScansAsync(_commandParameters.ProjectName);
        }

        if (!string.IsNullOrEmpty(_commandParameters.SettingsExportFile) 
            && !string.IsNullOrEmpty(_commandParameters.ProjectName))
        {
            return await _baseScanProcessor.RunExportProjectSettingsAsync(
                _commandParameters.ProjectName,
                _commandParameters.SettingsExportFile.AsPath());
        }

        // When no other branch matched, the command falls through to a scan by project name.
        return await _baseScanProcessor.RunAsync(
            _commandParameters.ScanTarget,
            _commandParameters.FileExclusionsPath,
            _commandParameters.PoliticsPath,
            _commandParameters.ProjectName, 
            _commandParameters.ReportsFolder,
            _commandParameters.Reports,
            _commandParameters.GenerateWafPatch,
            _commandParameters.SaveReportsOnServer,
            _commandParameters.CreateProjectIfNotExist,
            _commandParameters.ReportAdditionalData);
    }

    /// <summary>
    /// True for commands that need no scan target: export, status, listing, a policy update with
    /// scanning off, or a settings file with scanning off and no target. It drives both the
    /// agent-directory check and whether ScanTarget is overwritten.
    /// </summary>
    private bool RunWithoutScanTarget()
        => !string.IsNullOrEmpty(_commandParameters.SettingsExportFile) ||
            _commandParameters.Status ||
            _commandParameters.ListScanResults || 
            (!_commandParameters.PolicySettingsPath.IsEmpty() && _commandParameters.ScanOff) ||
            (_commandParameters.ScanOff && !_commandParameters.ProjectSettingsPath.IsEmpty() &&
             _commandParameters.ScanTarget.IsEmpty());
}
