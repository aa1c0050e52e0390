namespace AI.Domain.ScanScheduler;

/// <summary>
/// An entry of the scan queue, as IScanQueueRepository stores and returns it.
/// </summary>
public class ScanQueueItem
{
}
