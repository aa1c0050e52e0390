using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts
{
    /// <summary>
    /// One scan of a project: its progress and statistics, the settings it ran with, and the scan
    /// it continues, so the scans of a project form a chain.
    /// </summary>
    [MessagePackObject]
    public sealed partial class ScanResult
    {
        [JsonConstructor]
        [SerializationConstructor]
        public ScanResult(Guid id)
        {
            Id = id;
        }

        public ScanResult() : this(Guid.NewGuid()) { }

        [Key("id")]
        public Guid Id { get; }

        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("settingsId")]
        public Guid SettingsId { get; set; }

        [Key("previousScanResultId")]
        public Guid? PreviousScanResultId { get; set; }

        [Key("scanDate")]
        public DateTime ScanDate { get; set; }

        [Key("progress")]
        public ScanProgress Progress { get; set; }

        [Key("statistic")]
        public ScanResultStatistic Statistic { get; set; }
    }
}
