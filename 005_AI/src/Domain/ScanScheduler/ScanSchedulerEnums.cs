namespace AI.Domain.ScanScheduler
{
    public enum ScanAgentStatusType
    {
        Offline,
        Ready,
        Busy,
    }

    public enum ScanStatusType
    {
        Queuing,
        Scanning,
    }
}
