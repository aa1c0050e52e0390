/*
 * Defines three immutable MessagePack messages for the autocheck flow. The first reports one scan
 * error. The second starts a check with a project id, a scan result, a target string and a flag.
 * The third stops a check, naming a project and a scan result by id. Each message is encoded as an
 * array whose positions follow its Key numbers, and it is rebuilt through its serialization
 * constructor.
 */
using System;
using MessagePack;
using Messages.DataContracts;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;

namespace Messages.Infrascture
{
    [MessagePackObject]
    public sealed class AutocheckErrorDetectedMessage
    {
        [SerializationConstructor]
        public AutocheckErrorDetectedMessage(ScanError error)
        {
            Error = error;
        }

        [Key(0)]
        public ScanError Error { get; }
    }

    [MessagePackObject]
    public sealed class StartAutocheckInfo
    {
        [SerializationConstructor]
        public StartAutocheckInfo(Guid projectId, ScanResult scanResult, string scanTarget, bool includeDangerousTypes)
        {
            ScanResult = scanResult;
            ProjectId = projectId;
            ScanTarget = scanTarget;
            IncludeDangerousTypes = includeDangerousTypes;
        }

        /// <summary>
        /// Integer keys fix the array position of each value, so renumbering them breaks reading of
        /// messages that were encoded with the old layout.
        /// </summary>
        [Key(0)]
        public Guid ProjectId { get; }

        [Key(1)]
        public ScanResult ScanResult { get; }

        [Key(2)]
        public string ScanTarget { get; }

        [Key(3)]
        public bool IncludeDangerousTypes { get; }
    }

    [MessagePackObject]
    public sealed class StopAutocheckInfo
    {
        [SerializationConstructor]
        public StopAutocheckInfo(Guid projectId, Guid scanResultId)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
        }

        [Key(0)]
        public Guid ProjectId { get; }

        [Key(1)]
        public Guid ScanResultId { get; }
    }
}
