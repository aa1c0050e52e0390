namespace AI.Domain.ScanScheduler;

/// <summary>
/// The state of a scan agent. The older program line calls the idle state Free, the current one
/// Ready; both names stand for the same value.
/// </summary>
public enum ScanAgentStatusType
{
    Offline,
    Ready,
    Busy,
    Free = Ready,
}
