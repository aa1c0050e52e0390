/*
 * Builds the root command of the command line by registering every option field of a CmdOptions
 * instance directly on one RootCommand, with no subcommands. The constructor performs all
 * registration, so the RootCommand property is complete once construction returns.
 */
using System.CommandLine;

namespace AI.ScanAgent.Cli.CmdArgumentsParsing;

public class CmdCommands
{
    /// <summary>
    /// The string passed here is the root command's description, which System.CommandLine shows at
    /// the top of help output.
    /// </summary>
    public RootCommand RootCommand { get; } = new("Application Inspector Shell Agent");

    public CmdCommands(CmdOptions options)
    {
        AddOptions(options);
    }

    /// <summary>
    /// An option left out of this list is never part of the command, so the parser would not
    /// recognize it even though CmdOptions defines and validates it.
    /// </summary>
    private void AddOptions(CmdOptions options)
    {
        RootCommand.Add(options.CreateProjectOption);
        RootCommand.Add(options.StatusOption);
        RootCommand.Add(options.NoWaitOption);
        RootCommand.Add(options.SetSettingsOption);
        RootCommand.Add(options.FullScanOption);
        RootCommand.Add(options.RestoreSourcesOption);
        RootCommand.Add(options.ScanOffOption);
        RootCommand.Add(options.ListResultsOption);
        RootCommand.Add(options.NoLocalizeOption);
        RootCommand.Add(options.NoClearCache);
        RootCommand.Add(options.DebugOption);
        RootCommand.Add(options.IncrementalOption);
        RootCommand.Add(options.RunByServiceOption);
        RootCommand.Add(options.DdPythonOption);
        RootCommand.Add(options.VersionOption);
        RootCommand.Add(options.GenerateWafPatchOption);
        RootCommand.Add(options.LogLevelOption);
        RootCommand.Add(options.PolicySettingsFileOption);
        RootCommand.Add(options.ProjectNameOption);
        RootCommand.Add(options.PoliciesPathOption);
        RootCommand.Add(options.ProjectSettingsFileOption);
        RootCommand.Add(options.ReportsFolderOption);
        RootCommand.Add(options.ReportsOption);
        RootCommand.Add(options.ScanTargetOption);
        RootCommand.Add(options.ShortScanResultId);
        RootCommand.Add(options.OtherShortScanResultId);
        RootCommand.Add(options.ProjectIdOption);
        RootCommand.Add(options.ScanResultIdOption);
        RootCommand.Add(options.ServerUriOption);
        RootCommand.Add(options.AccessTokenOption);
        RootCommand.Add(options.ReportAdditionalDataOption);
        RootCommand.Add(options.FileExclusionsPathOption);
    }
}
