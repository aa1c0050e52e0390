/*
 * Sca settings: custom parameters and a dependency-graph switch; like PygrepSettings it implements
 * IBaseScanSettings but not ICoreSettings.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class ScaSettings : IBaseScanSettings
    {
        [Key("customParameters")]
        public string CustomParameters { get; set; }

        [Key("buildDependenciesGraph")]
        public bool BuildDependenciesGraph { get; set; }
    }
}
