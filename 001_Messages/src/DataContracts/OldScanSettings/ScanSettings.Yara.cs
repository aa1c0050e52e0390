using MessagePack;

namespace Messages.DataContracts.OldScanSettings
{
    /// <summary>
    /// Whether the scan uses the store's custom Yara rules (the SQL store keeps it in a column of
    /// its own, beside UseSastRules).
    /// </summary>
    public partial class ScanSettings
    {
        [Key("useCustomYaraRules")]
        public bool UseCustomYaraRules { get; set; }
    }
}
