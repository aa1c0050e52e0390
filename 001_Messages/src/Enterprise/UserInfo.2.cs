/*
 * Describes a user by name, with global and per-project permission sets serialized by MessagePack.
 */
using System.Collections.Generic;
using AI.Domain.Permission;
using AI.Domain.User;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class UserInfo
    {
        [Key("name")]
        public string Name { get; set; }

        /// <summary>
        /// In JSON each permission is written as its enum name; ProjectPermissions is handled the
        /// same way.
        /// </summary>
        [Key("globalPermissions")]
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public IReadOnlyCollection<PermissionType> GlobalPermissions { get; set; }

        [Key("projectPermissions")]
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public IReadOnlyCollection<PermissionType> ProjectPermissions { get; set; }
    }
}
