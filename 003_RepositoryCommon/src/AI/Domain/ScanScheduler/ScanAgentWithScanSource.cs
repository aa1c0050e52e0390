namespace AI.Domain.ScanScheduler;

/// <summary>
/// A scan agent returned together with what it is scanning.
/// </summary>
public class ScanAgentWithScanSource
{
}
