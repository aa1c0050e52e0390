using System;
using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.DataContracts
{
    /// <summary>
    /// The figures the SQL store keeps for a scan result: its state and policy verdict, how long it
    /// ran, the issue counts by level and kind, and the files and URLs scanned of the total.
    /// </summary>
    public sealed partial class ScanResultStatistic
    {
        [Key("state")] public ScanResultState State { get; set; }
        [Key("policyState")] public PolicyState PolicyState { get; set; }
        [Key("scanDuration")] public TimeSpan ScanDuration { get; set; }
        [Key("highLevelVulnerabilityCount")] public int HighLevelVulnerabilityCount { get; set; }
        [Key("mediumLevelVulnerabilityCount")] public int MediumLevelVulnerabilityCount { get; set; }
        [Key("lowLevelVulnerabilityCount")] public int LowLevelVulnerabilityCount { get; set; }
        [Key("potentialVulnerabilityCount")] public int PotentialVulnerabilityCount { get; set; }
        [Key("totalVulnerabilityCount")] public int TotalVulnerabilityCount { get; set; }
        [Key("totalStaticVulnerabilityCount")] public int TotalStaticVulnerabilityCount { get; set; }
        [Key("totalBlackBoxVulnerabilityCount")] public int TotalBlackBoxVulnerabilityCount { get; set; }
        [Key("totalFileCount")] public int TotalFileCount { get; set; }
        [Key("totalUrlCount")] public int TotalUrlCount { get; set; }
        [Key("scannedFileCount")] public int ScannedFileCount { get; set; }
        [Key("scannedUrlCount")] public int ScannedUrlCount { get; set; }
    }
}
