namespace AI.Domain.ScanScheduler;

/// <summary>
/// The state of a scan queue entry. The program calls the waiting state Queuing and the SQL store
/// Queued; both names stand for the same value.
/// </summary>
public enum ScanStatusType
{
    Queuing,
    Scanning,
    Tracking,
    Archived,
    Queued = Queuing,
}
