/*
 * Converts the raw command-line state into CommandParameters: it copies flags, turns path strings
 * into SystemPath values and id strings into Guids, and splits the report names into a report type
 * and user-defined report names. The report steps run in order, so explicit report names replace
 * the PDF default that a reports folder alone sets.
 */
using System;
using System.Linq;
using AI.Common.PathUtils;
using AI.Domain.Report.Enums;
using AI.ScanAgent.Common.CommandLineHandling;
using Newtonsoft.Json;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.CmdArgumentsParsing;

public static class CmdStateParser
{
    public static CommandParameters ParseCmdState(CmdState commandLineState)
    {
        var returned = new CommandParameters
        {
            CreateProjectIfNotExist = commandLineState.CreateProject,
            Status = commandLineState.Status,
            NoWait = commandLineState.NoWait,
            PolicySettingsPath = commandLineState.PolicySettingsFile.AsPath(),
            LogLevel = commandLineState.LogLevel,
            Version = commandLineState.Version,
            NoLocalize = commandLineState.NoLocalize
        };
        // A full-scan request overrides incremental mode.
        returned.Incremental = commandLineState.IsIncremental && !commandLineState.FullScan;
        returned.NeedRestoreSources = commandLineState.RestoreSources;
        returned.ScanOff = commandLineState.ScanOff;
        returned.RunByService = commandLineState.RunByService;
        returned.ListScanResults = commandLineState.ListResults;
        returned.ProjectName = commandLineState.ProjectName;
        returned.ProjectSettingsPath = commandLineState.ProjectSettingsFile.AsPath();
        returned.PoliticsPath = commandLineState.PoliciesPath.AsPath();
        returned.ReportsFolder = commandLineState.ReportsFolder.AsPath();
        returned.ScanTarget = commandLineState.ScanTarget.AsPath();
        returned.GenerateWafPatch = commandLineState.GenerateWafPatch;
        // An empty or null id stays null; any other text must be a valid GUID, or the Guid
        // constructor throws FormatException.
        returned.ProjectId = string.IsNullOrEmpty(commandLineState.ProjectId)
            ? null
            : new Guid(commandLineState.ProjectId);
        returned.BranchName = commandLineState.BranchName;
        returned.CreateBranchIfNotExist = commandLineState.CreateBranchIfNotExist;

        returned.ScanResultId = string.IsNullOrEmpty(commandLineState.ScanResultId)
            ? null
            : new Guid(commandLineState.ScanResultId);

        returned.ServerUri = commandLineState.ServerUri;
        returned.AccessToken = commandLineState.AccessToken;
        returned.FileExclusionsPath = commandLineState.FileExclusionsPath.AsPath();

        // The short form, when given, replaces the id set above.
        if (!string.IsNullOrEmpty(commandLineState.ShortScanResultId))
        {
            returned.ScanResultId = new Guid(commandLineState.ShortScanResultId);
        }

        // A reports folder with no report names means a PDF report; ReportTypeHasBeenSetByUser
        // stays false in that case.
        if (!string.IsNullOrWhiteSpace(commandLineState.ReportsFolder))
        {
            returned.ReportType = ReportType.Pdf;

            if (commandLineState.Reports.IsNullOrEmpty())
            {
                returned.Reports = new[] { ReportType.Pdf.ToString() };
            }
        }

        if (!commandLineState.Reports.IsNullOrEmpty())
        {
            returned.Reports = commandLineState.Reports;

            if (returned.Reports.Count != 1)
            {
                // With several names, any name that does not parse as a ReportType gives NotSet;
                // otherwise the first name's type is used. Enum.TryParse also accepts numeric
                // strings here.
                returned.ReportType = returned.Reports.Any(x => !Enum.TryParse(x, true, out ReportType _))
                    ? ReportType.NotSet
                    : Enum.Parse<ReportType>(returned.Reports.FirstOrDefault(), true);
            }
            else
            {
                string val = returned.Reports.FirstOrDefault();

                // A single numeric name is rejected explicitly, so ["3"] gives NotSet, while
                // ["pdf"] gives Pdf.
                returned.ReportType = !int.TryParse(val, out _) && Enum.TryParse(val, true, out ReportType r)
                    ? r
                    : ReportType.NotSet;
            }

            if (returned.ReportType == ReportType.NotSet)
            {
                // Keeps numeric names and names that are not enum members, but drops "HTML" in any
                // letter case. For example, ["pdf","MyTemplate"] leaves ["MyTemplate"], provided
                // that name is not an enum member.
                returned.UserReportNames = commandLineState.Reports.Where(x => (int.TryParse(x, out _) || !Enum.TryParse(x, true, out ReportType _))
                                                                       && !string.Equals(x, "HTML", StringComparison.OrdinalIgnoreCase))
                    .ToArray();
            }

            // Set whenever names were given, even if every name is user-defined.
            returned.ReportTypeHasBeenSetByUser = true;
        }

        if (!string.IsNullOrWhiteSpace(commandLineState.ReportAdditionalData))
        {
            // Expects a JSON object of string pairs; malformed JSON makes Newtonsoft throw.
            returned.ReportAdditionalData =
                JsonConvert.DeserializeObject<System.Collections.Generic.IReadOnlyDictionary<string, string>>(
                    commandLineState.ReportAdditionalData);
        }

        if (!returned.Version)
        {
            // Trailing slashes are removed here; ScanConsoleRunner adds one back for directories.
            returned.ScanTarget = returned.ScanTarget.TrimTrailingSlashes();
        }

        return returned;
    }
}
