/*
 * Converts the raw parsed command-line state into CommandParameters. Path strings become
 * SystemPath values and ID strings become Guids. The report options are reduced to one ReportType
 * plus any custom report names. A malformed GUID or malformed JSON throws from the framework
 * parsers instead of being handled here.
 */
using AI.Common.PathUtils;
using Messages.DataContracts;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.Linq;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.CmdArgumentsParsing;

public static class CmdStateParser
{
	public static CommandParameters ParseCmdState(CmdState commandLineState)
	{	
		var cmdParameters = new CommandParameters
		{
		    CreateProjectIfNotExist = commandLineState.CreateProject,
			Status = commandLineState.Status,
			NoWait = commandLineState.NoWait,
			PolicySettingsPath = SystemPathTools.AsPath(commandLineState.PolicySettingsFile),
			LogLevel = commandLineState.LogLevel,
			Version = commandLineState.Version,
			NoLocalize = commandLineState.NoLocalize
		};

		// A full-scan request overrides incremental mode.
		cmdParameters.Incremental = commandLineState.IsIncremental && !commandLineState.FullScan;
		cmdParameters.NeedRestoreSources = commandLineState.RestoreSources;
		cmdParameters.ScanOff = commandLineState.ScanOff;
		cmdParameters.RunByService = commandLineState.RunByService;
		cmdParameters.ListScanResults = commandLineState.ListResults;
		cmdParameters.ProjectName = commandLineState.ProjectName;
		cmdParameters.ProjectSettingsPath = SystemPathTools.AsPath(commandLineState.ProjectSettingsFile);
		cmdParameters.PoliticsPath = SystemPathTools.AsPath(commandLineState.PoliciesPath);
		cmdParameters.ReportsFolder = SystemPathTools.AsPath(commandLineState.ReportsFolder);
		cmdParameters.ScanTarget = SystemPathTools.AsPath(commandLineState.ScanTarget);
		cmdParameters.GenerateWafPatch = commandLineState.GenerateWafPatch;

		cmdParameters.ProjectId = !string.IsNullOrEmpty(commandLineState.ProjectId) ? new Guid(commandLineState.ProjectId) : null;

		cmdParameters.ScanResultId = !string.IsNullOrEmpty(commandLineState.ScanResultId) ? new Guid(commandLineState.ScanResultId) : null;
		cmdParameters.ServerUri = commandLineState.ServerUri;
		cmdParameters.AccessToken = commandLineState.AccessToken;
		cmdParameters.FileExclusionsPath = SystemPathTools.AsPath(commandLineState.FileExclusionsPath);

		// A short scan-result ID, when given, replaces the long one parsed above.
		if (!string.IsNullOrEmpty(commandLineState.ShortScanResultId))
		{
			cmdParameters.ScanResultId = new Guid(commandLineState.ShortScanResultId);
		}

		// A reports folder alone implies all reports: ReportType becomes All and Reports defaults
		// to ["All"]. Explicit report names below override both.
		if (!string.IsNullOrWhiteSpace(commandLineState.ReportsFolder))
		{
			cmdParameters.ReportType = ReportType.All;

			if (commandLineState.Reports.IsNullOrEmpty())
			{
				cmdParameters.Reports = new[]{ReportType.All.ToString()};
			}
		}

		if (!commandLineState.Reports.IsNullOrEmpty())
		{
			cmdParameters.Reports = commandLineState.Reports;

			// A single name maps to its ReportType only when it is not numeric, because
			// Enum.TryParse also accepts digits. For example, "2" or an unknown name gives None.
			if (cmdParameters.Reports.Count == 1)
			{
				var reportTypeString = cmdParameters.Reports.FirstOrDefault();

				if (Int32.TryParse(reportTypeString, out var reportTypeValue) is false && Enum.TryParse(reportTypeString, true, out ReportType reportType))
				{
					cmdParameters.ReportType = reportType;
				}
				else
				{
					cmdParameters.ReportType = ReportType.None;
				}
			}
			else
			{
				// With several names, any unknown name makes the type None; otherwise the type is
				// taken from the first name.
				cmdParameters.ReportType = cmdParameters.Reports.Any(x => !Enum.TryParse(x, true, out ReportType _)) ? ReportType.None : Enum.Parse<ReportType>(cmdParameters.Reports.FirstOrDefault(), true);
			}

			// For None, the numeric or unknown entries are kept as custom report names, and "HTML"
			// in any letter case is always left out.
			if (cmdParameters.ReportType == ReportType.None)
			{
			    cmdParameters.UserReportNames = commandLineState.Reports.Where(x => (Int32.TryParse(x, out _) || Enum.TryParse(x, true, out ReportType _) is false) && !string.Equals(x, "HTML", StringComparison.OrdinalIgnoreCase)).ToArray();
			}

			// Marks that report values were given, whatever type resulted.
			cmdParameters.ReportTypeHasBeenSetByUser = true;
		}
		
		if (!string.IsNullOrWhiteSpace(commandLineState.ReportAdditionalData))
		{
			// The JSON must be a flat object whose values are all strings.
			cmdParameters.ReportAdditionalData = JsonConvert.DeserializeObject<System.Collections.Generic.IReadOnlyDictionary<string,string>>(commandLineState.ReportAdditionalData);
		}

		// Trailing slashes are trimmed except for a version query; ScanConsoleRunner adds one back
		// for directories.
		if (!cmdParameters.Version)
		{
			cmdParameters.ScanTarget = cmdParameters.ScanTarget.TrimTrailingSlashes();
		}

		return cmdParameters;
	}
}
