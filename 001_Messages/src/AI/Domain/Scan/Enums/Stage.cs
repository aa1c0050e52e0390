namespace AI.Domain.Scan.Enums
{
    /// <summary>
    /// Stages of a scan in the order a scan goes through them; code compares stages with &gt;= to
    /// tell how far a scan got. Different revisions name their stages differently, so the
    /// enum holds every name in use: Enqueued..Done for the message-queue scans, Queued..Finished
    /// for the scan agent, the rest for the server's scan results.
    /// </summary>
    public enum Stage
    {
        None = 0,
        Unknown,
        Enqueued,
        Queued,
        InSyncQueue,
        Started,
        Preparing,
        Initialize,
        Initializing,
        VFSSetup,
        Precheck,
        PackageManager,
        CVEDB,
        Core,
        Scan,
        InProgress,
        Finalize,
        Autocheck,
        CleaningUp,
        Done,
        Finished,
        Aborted,
        Failed,
        Error,

        /// <summary>
        /// The SQL store's names: a scan ends in one of the four *Stage results, may be suspended
        /// or canceled, and counts as complete when done.
        /// </summary>
        ErrorStage,
        WarningStage,
        SuccessStage,
        ManualStage,
        Suspended,
        ScanCanceled,
        COMPLETE = Done,
    }
}
