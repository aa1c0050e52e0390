namespace AI.Domain.ScanScheduler;

/// <summary>
/// A scan agent returned together with what it is scanning: the project's name and that scan's
/// progress.
/// </summary>
public class ScanAgentWithScanSource : ScanAgent
{
    public string ProjectName { get; set; }
    public Messages.DataContracts.ScanProgress? Progress { get; set; }
}
