/*
 * Reports an error message and a SignOutActor as public fields rather than properties; Json.NET
 * writes the actor as its enum name.
 */
using Messages.DataContracts.Enums;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.Enterprise 
{
    [MessagePackObject]
    public class UnauthorizedDescriptor
    {
        [Key("errorMessage")]
        public string ErrorMessage;

        [Key("signOutActor")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SignOutActor SignOutActor;
    }
}
