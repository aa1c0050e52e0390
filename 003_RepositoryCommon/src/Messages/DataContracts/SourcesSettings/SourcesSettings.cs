using MessagePack;

namespace Messages.DataContracts.SourcesSettings;

/// <summary>
/// Where a project's or branch's sources come from, as IGlobalRepository stores it by its Id.
/// </summary>
[MessagePackObject]
public class SourcesSettings
{
    [Key("id")]
    public Guid Id { get; set; }
}
