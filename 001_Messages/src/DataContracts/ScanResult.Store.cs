using MessagePack;

namespace Messages.DataContracts
{
    /// <summary>
    /// What the SQL store keeps beside a scan result: whether it was started from the scan queue,
    /// and the version of the store's format it was written with.
    /// </summary>
    public sealed partial class ScanResult
    {
        [Key("isRunFromQueue")]
        public bool IsRunFromQueue { get; set; }

        [Key("version")]
        public int Version { get; set; }
    }
}
