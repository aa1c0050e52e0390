/*
 * MessagePack contracts keyed by integer index: a scope holds an array of rules, each a field, a
 * value and a regex flag.
 */
namespace Messages.DataContracts.SecurityPolicies;

using MessagePack;

[MessagePackObject]
public class PolicyScope
{
    [Key(0)]
    public PolicyRule[] Rules { get; set; }
}

[MessagePackObject]
public class PolicyRule
{
    [Key(0)]
    public string Field { get; set; }
    
    [Key(1)]
    public string Value { get; set; }
    
    [Key(2)]
    public bool IsRegex { get; set; }
}
