using MessagePack;

namespace Messages.AI2;

/// <summary>
/// The settings record that applies to the whole store; one record, found by its Id.
/// </summary>
[MessagePackObject]
public class GlobalSettings
{
    [Key("id")]
    public Guid Id { get; set; }
}
