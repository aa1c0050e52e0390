namespace AI.Domain.ScanScheduler;

/// <summary>
/// A registered scan agent, as IScanAgentRepository stores and returns it.
/// </summary>
public class ScanAgent
{
}
