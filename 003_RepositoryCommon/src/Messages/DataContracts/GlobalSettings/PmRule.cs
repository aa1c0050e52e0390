using MessagePack;

namespace Messages.DataContracts.GlobalSettings;

/// <summary>
/// A pattern-matching rule, keyed by a string id (see PmRuleEntityBase).
/// </summary>
[MessagePackObject]
public class PmRule
{
    [Key("id")]
    public string Id { get; set; }
}
