/*
 * Holds command-line values as plain settable properties whose bool, nullable string and
 * collection types parallel the CmdOptions fields. Nothing here fills or validates them, so null
 * strings and false flags mean a value was not set by whoever populates the object.
 */
namespace AI.ScanAgent.Cli.CmdArgumentsParsing;

public class CmdState
{
    public bool CreateProject { get; set; }
    public bool Status { get; set; }
    public bool NoWait { get; set; }
    public bool SetSettings { get; set; }
    public bool FullScan { get; set; }
    public bool RestoreSources { get; set; }
    public bool ScanOff { get; set; }
    public bool ListResults { get; set; }
    public bool NoLocalize { get; set; }
    public bool NoClearCache { get; set; }
    public bool IsDebug { get; set; }
    /// <summary>
    /// A new instance starts with false here, unlike the --incremental option, whose parser default
    /// is true.
    /// </summary>
    public bool IsIncremental { get; set; }
    public bool RunByService { get; set; }
    public bool DdPython { get; set; }
    public bool Version { get; set; }
    public bool GenerateWafPatch { get; set; }
    public string? LogLevel { get; set; }
    public string? PolicySettingsFile { get; set; }
    public string? ProjectName { get; set; }
    public string? PoliciesPath { get; set; }
    public string? ProjectSettingsFile { get; set; }
    public string? ReportsFolder { get; set; }
    public string? ScanTarget { get; set; }
    /// <summary>
    /// Reports exposes the report names as a read-only collection, unlike the string array the
    /// option produces.
    /// </summary>
    public IReadOnlyCollection<string>? Reports { get; set; }
    public string? ShortScanResultId { get; set; }
    public string? OtherScanResultId { get; set; }
    public string? ProjectId { get; set; }
    public string? ScanResultId { get; set; }
    public string? ServerUri { get; set; }
    public string? AccessToken { get; set; }
    public string? ReportAdditionalData { get; set; }
    public string? FileExclusionsPath { get; set; }
}
