/*
 * MessagePack contract, keyed by integer index, pairing an integer count with an array of policy
 * scopes.
 */
namespace Messages.DataContracts.SecurityPolicies;

using MessagePack;

[MessagePackObject]
public class SecurityPolicy
{
    [Key(0)]
    public int CountToActualize { get; set; }
    
    [Key(1)]
    public PolicyScope[] Scopes { get; set; }
}
