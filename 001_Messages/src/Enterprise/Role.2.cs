/*
 * Names a role and its permissions. In JSON, each permission is written as its enum name through
 * StringEnumConverter.
 */
using AI.Domain.Permission;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class Role
    {
        [Key("name")]
        public string Name { get; set; }

        [Key("permissions")]
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public PermissionType[] Permissions { get; set; }
    }
}
