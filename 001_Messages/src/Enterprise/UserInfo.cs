/*
 * Describes a user by name with separate global and project PermissionType collections. Json.NET
 * writes each permission by its enum name, while MessagePack stores all three members under
 * camel-case keys.
 */
using System.Collections.Generic;
using AI.Domain.Permission;
using MessagePack;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.Enterprise 
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class UserInfo 
    {
        [Key("name")]
        public string Name { get; set; }
        
        [Key("globalPermissions")]
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public IReadOnlyCollection<PermissionType> GlobalPermissions { get; set; }
        
        [Key("projectPermissions")]
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public IReadOnlyCollection<PermissionType> ProjectPermissions { get; set; }
    }
}
