/*
 * MessagePack contracts nesting a policy's scopes and rules: SecurityPolicy holds an ID, a
 * CountToActualize number and PolicyScope items, each scope holds PolicyRule items, and each rule
 * is a Field, a Value and an IsRegex flag.
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Common
{
    [MessagePackObject]
	public class SecurityPolicy
	{
        [Key(0)]
        public string ID { get; set; }

        [Key(1)]
        public int CountToActualize { get; set; }

        [Key(2)]
        public PolicyScope[] Scopes { get; set; }
	}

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
}
