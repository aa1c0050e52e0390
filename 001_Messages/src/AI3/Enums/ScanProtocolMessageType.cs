/*
 * Byte codes for scan protocol messages. They cover commands paired with their acknowledgements
 * (Pause/Paused, Resume/Resumed, Initialize/InitializeDone and so on), log levels, progress, and
 * result messages such as detected issues, graphs and nodes.
 */
namespace Messages.AI3.Enums
{
    public enum ScanProtocolMessageType : byte
    {
        Unknown = 0,
        Ping = 1,
        Pause = 2,
        Paused = 3,
        Resume = 4,
        Resumed = 5,
        Stop = 6,
        ScanStopped = 7,
        Info = 8,
        Warning = 9,
        Error = 10,
        Progress = 11,
        BlackBoxProgress = 12,
        Initialize = 13,
        InitializeDone = 14,
        Precheck = 15,
        PrecheckDone = 16,
        Scan = 17,
        ScanDone = 18,
        Finalize = 19,
        FinalizeDone = 20,
        AddVfsContent = 21,
        ExpandNode = 22,
        NodeScanStatus = 23,
        IssueDetected = 24,
        GraphDetected = 25,
        IgnoredNodes = 26,
        RelatedFilesDetected = 27,
        /// <summary>
        /// Value 28 is skipped, since this member jumps from 27 to 29, so a received 28 matches no
        /// member.
        /// </summary>
        CollisionDuplicateFiles = 29,
        AddNodes = 30,
        SastRulesMetada = 31,
        ComponentsGraphGenerated = 32
    }
}
