/*
 * Names a role with its PermissionType array; Json.NET writes each permission as its enum name,
 * while MessagePack uses its default enum form.
 */
using AI.Domain.Permission;
using MessagePack;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class Role
    {
        [Key("name")]
        public string Name { get; set; }

        [Key("permissions")]
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public PermissionType[] Permissions { get; set; }
    }
}
