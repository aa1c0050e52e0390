/*
 * Pygrep settings: a rules folder path and custom parameters; it implements IBaseScanSettings
 * only, not ICoreSettings.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class PygrepSettings : IBaseScanSettings
    {
        [Key("rulesDirPath")]
        public string RulesDirPath { get; set;}

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
