/*
 * Uses public fields, not properties, to carry an error message and the sign-out actor; in JSON
 * the actor is written as its enum name.
 */
using System.Diagnostics.CodeAnalysis;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MessagePack;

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
