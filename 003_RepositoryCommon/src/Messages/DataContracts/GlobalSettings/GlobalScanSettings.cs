using MessagePack;

namespace Messages.DataContracts.GlobalSettings;

/// <summary>
/// The scan settings that apply to every project, stored beside the global settings.
/// </summary>
[MessagePackObject]
public class GlobalScanSettings
{
}
