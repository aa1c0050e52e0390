/*
 * Turns one parsed CommandParameters into a single scan-agent operation and a process exit code.
 * RunAsync stores the parameters in a field, normalizes their paths in place through UpdatePaths,
 * and then calls DoWorkAsync. DoWorkAsync validates the report, exclusion and settings inputs and
 * runs the first matching command in a fixed priority order through BaseScanProcessor. Exceptions
 * are mapped to exit codes, and every outcome is logged with its code's description. UpdatePaths
 * must run first, because the later checks and calls read the rewritten paths.
 */
using System;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using AI.Domain.Exceptions;
using AI.ScanAgent.Common;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using Messages.Exceptions;
using Microsoft.Extensions.Logging;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.BaseScanAgent;

public class ScanConsoleRunner
{
    private readonly ILogger _logger;
    private readonly BaseScanProcessor _baseScanProcessor;
    /// <summary>
    /// Overwritten at the start of each RunAsync and read by every private method, so concurrent
    /// runs on one instance would overwrite each other's parameters.
    /// </summary>
    private CommandParameters _commandParameters;

    /// <summary>
    /// Lets dependency injection supply a typed logger, then forwards to the general constructor.
    /// </summary>
    public ScanConsoleRunner(ILogger<ScanConsoleRunner> logger, BaseScanProcessor baseScanProcessor)
        : this((ILogger)logger, baseScanProcessor)
    {
    }

    public ScanConsoleRunner(ILogger logger, BaseScanProcessor baseScanProcessor)
    {
        _logger = logger;
        _baseScanProcessor = baseScanProcessor;
    }

    public async Task<int> RunAsync(CommandParameters commandParameters)
    {
        _commandParameters = commandParameters;
        _logger.LogInformation("Running");
        var exitCode = -1;
        EnvironmentExitException environmentExitException = null;

        try
        {
            // A path error thrown here is handled by the same catches as a failure in the work
            // itself.
            UpdatePaths(_commandParameters.NeedRestoreSources);
            exitCode = await DoWorkAsync();
        }
        catch (Exception ex) when (ex.IsCanceledException())
        {
            // The filters are tried top to bottom, so cancellation is recognized before any other
            // mapping; the specific cases here are not logged with the exception and appear only
            // in the final log line.
            exitCode = 100;
        }
        catch (InvalidServerUriException)
        {
            exitCode = 25;
        }
        catch (UnauthorizedAccessException)
        {
            exitCode = 29;
        }
        catch (Exception ex) when (ex.TryGetExceptionOfType(ref environmentExitException))
        {
            // The filter fills environmentExitException when it finds one in ex, and that
            // exception's own ExitCode becomes the result unchanged.
            exitCode = environmentExitException.ExitCode;
        }
        catch (Exception ex)
        {
            // Any other exception gets a code derived from it and is logged together with the
            // exception.
            exitCode = ex.GetErrorExitCode();
            _logger.LogError(ex, ExitCodes.GetDescription(exitCode));
        }
        finally
        {
            // Runs for every outcome, including success, with the log level chosen from the code.
            _logger.Log(ExitCodes.GetLogLevel(exitCode), "Exit code {}: {}", exitCode, ExitCodes.GetDescription(exitCode));
        }

        return exitCode;
    }

    /// <summary>
    /// Makes the scan target absolute and marks directories with a trailing slash. For example, a
    /// relative "src" that names an existing directory becomes its full path plus a slash, while an
    /// existing file keeps no slash. When sources are to be restored, existence is not checked and
    /// the slash is always added, so the target is treated as a directory.
    /// </summary>
    private void UpdatePaths(bool useSourceRestoring)
    {
        SystemPath scanTarget = _commandParameters.ScanTarget;

        if (scanTarget.IsValid())
        {
            scanTarget = scanTarget.GetFullPath();

            if (!useSourceRestoring)
            {
                if (!SystemPathTools.Exists(scanTarget, out bool fileExists, false))
                {
                    // Caught by the general handler in RunAsync and converted there into an exit
                    // code.
                    throw new MyDirectoryNotFoundException(scanTarget);
                }

                // A trailing slash is added when Exists reports a directory.
                if (!fileExists)
                {
                    scanTarget = scanTarget.EnsureTrailingSlash();
                }
            }
            else
            {
                scanTarget = scanTarget.EnsureTrailingSlash();
            }
        }

        // A target that is non-empty but not valid passes through unchanged; only an empty target
        // falls back to the current directory.
        if (scanTarget.IsEmpty())
        {
            SystemPath currentDirectory = SystemPath.GetCurrentDirectory().GetFullPath();
            SystemPath executingDirectory = SystemPath.GetExecutingDirectory().GetFullPath();

            // Refuses to use the agent's own folder as the implicit target when the agent was
            // started from it, unless the command does not scan.
            if (executingDirectory.Equals(currentDirectory) && !RunWithoutScanTarget())
            {
                throw new InvalidSettingsException("Can't use agent directory as scan target");
            }

            scanTarget = currentDirectory.EnsureTrailingSlash();
        }

        // Commands that do not scan keep the target exactly as the user gave it, and the
        // normalized value is discarded.
        if (!RunWithoutScanTarget())
        {
            _logger.LogTrace("Scan target path is setup as '{}'", scanTarget);
            _commandParameters.ScanTarget = scanTarget;
        }

        // These two paths are made absolute whatever command runs.
        _commandParameters.ProjectSettingsPath = _commandParameters.ProjectSettingsPath.GetFullPath();
        _commandParameters.ReportsFolder = _commandParameters.ReportsFolder.GetFullPath();
    }

    /// <summary>
    /// The order of these checks decides which command runs: template lookup (11), reports folder
    /// (9), exclusions file (40), project settings file (8, or a settings-file run), status query,
    /// policy update (30), existing scan result, list scans, settings export, and finally a full
    /// scan. For example, a project id and a scan result id together with Status give
    /// GetScanInfoAsync, while the same ids without Status give RunByExistsScanResultAsync.
    /// </summary>
    private async Task<int> DoWorkAsync()
    {
        if (!await _baseScanProcessor.InitReportTemplatesAsync(_commandParameters))
        {
            return 11;
        }

        if (!_commandParameters.Reports.IsNullOrEmpty() ||
            !_commandParameters.UserReportNames.IsNullOrEmpty() ||
            _commandParameters.ReportTypeHasBeenSetByUser)
        {
            // Any report request needs a local folder unless the reports are saved on the server.
            if (!_commandParameters.SaveReportsOnServer && _commandParameters.ReportsFolder.IsEmpty())
            {
                _logger.LogError("Invalid value for the {} parameter", "--reports-folder");
                return 9;
            }
        }

        if (!_commandParameters.FileExclusionsPath.IsEmpty())
        {
            if (!_commandParameters.FileExclusionsPath.FileExists() ||
                !_commandParameters.FileExclusionsPath.IsFileReadable())
            {
                // No error is logged here; only the final exit-code line in RunAsync records it.
                return 40;
            }
        }

        if (!_commandParameters.ProjectSettingsPath.IsEmpty())
        {
            if (!_commandParameters.ProjectSettingsPath.FileExists())
            {
                _logger.LogError("Invalid value for the --project-settings-file parameter. Settings file not exists: {}",
                    _commandParameters.ProjectSettingsPath);
                return 8;
            }

            // A settings file takes priority over every later branch, including status queries.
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

        if (_commandParameters.Status && _commandParameters.ProjectId.HasValue &&
            _commandParameters.ScanResultId.HasValue)
        {
            return await _baseScanProcessor.GetScanInfoAsync(
                _commandParameters.ProjectId.Value,
                _commandParameters.ScanResultId.Value);
        }

        // The policy update is chosen only with ScanOff; without ScanOff, a policy file leaves the
        // run to fall through to the branches below.
        if (!string.IsNullOrWhiteSpace(_commandParameters.ProjectName) &&
            (!_commandParameters.PolicySettingsPath.IsEmpty()) &&
            (_commandParameters.ScanOff))
        {
            if (!_commandParameters.PolicySettingsPath.FileExists())
            {
                _logger.LogError("Invalid value for the --policy-settings-file parameter. Policy settings file does not exist: {}",
                    _commandParameters.PolicySettingsPath);
                return 30;
            }

            return await _baseScanProcessor.UpdatePolicyAsync(
                _commandParameters.ProjectName,
                _commandParameters.PolicySettingsPath);
        }

        if (_commandParameters.ProjectId.HasValue
            && _commandParameters.ScanResultId.HasValue)
        {
            return await _baseScanProcessor.RunByExistsScanResultAsync(
                scanTarget: _commandParameters.ScanTarget,
                politicsPath: _commandParameters.PoliticsPath,
                projectId: _commandParameters.ProjectId.Value,
                scanResultId: _commandParameters.ScanResultId.Value,
                reportsFolder: _commandParameters.ReportsFolder,
                reports: _commandParameters.Reports,
                saveReportsOnServer: _commandParameters.SaveReportsOnServer,
                reportAdditionalData: _commandParameters.ReportAdditionalData
            );
        }

        // Without a project name, the listing flag is ignored and the full scan below runs.
        if (_commandParameters.ListScanResults && !string.IsNullOrEmpty(_commandParameters.ProjectName))
        {
            return await _baseScanProcessor.RunListScansAsync(_commandParameters.ProjectName);
        }

        if (!string.IsNullOrEmpty(_commandParameters.SettingsExportFile) &&
            !string.IsNullOrEmpty(_commandParameters.ProjectName))
        {
            return await _baseScanProcessor.RunExportProjectSettingsAsync(_commandParameters.ProjectName,
                _commandParameters.SettingsExportFile.AsPath());
        }

        // The fallback when no other branch matched: a scan run by project name.
        return await _baseScanProcessor.RunAsync(
            scanTarget: _commandParameters.ScanTarget,
            fileExclusions: _commandParameters.FileExclusionsPath,
            politicsPath: _commandParameters.PoliticsPath,
            projectName: _commandParameters.ProjectName,
            branchName: _commandParameters.BranchName,
            createBranchIfNotExist: _commandParameters.CreateBranchIfNotExist,
            reportsFolder: _commandParameters.ReportsFolder,
            reports: _commandParameters.Reports,
            generateWafPatch: _commandParameters.GenerateWafPatch,
            saveReportsOnServer: _commandParameters.SaveReportsOnServer,
            createProjectIfNotExist: _commandParameters.CreateProjectIfNotExist,
            reportAdditionalData: _commandParameters.ReportAdditionalData
        );
    }

    /// <summary>
    /// True for commands that do not scan files: settings export, status, listing, any policy file,
    /// or ScanOff with a settings file and no target. UpdatePaths uses it both to allow starting in
    /// the agent folder and to skip storing the normalized target.
    /// </summary>
    private bool RunWithoutScanTarget()
    {
        return !string.IsNullOrEmpty(_commandParameters.SettingsExportFile)
               || _commandParameters.Status
               || _commandParameters.ListScanResults
               || (!_commandParameters.PolicySettingsPath.IsEmpty())
               || (_commandParameters.ScanOff &&
                   !_commandParameters.ProjectSettingsPath.IsEmpty() &&
                   _commandParameters.ScanTarget.IsEmpty());
    }
}
