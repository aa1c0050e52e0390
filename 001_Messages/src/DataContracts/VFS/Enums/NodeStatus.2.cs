/*
 * Node processing status held in a byte, but Json.NET's StringEnumConverter reads and writes it as
 * its member name, such as "Scanned", so renaming a member breaks JSON written under the old name.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.VFS.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NodeStatus : byte
    {
#pragma warning disable 618
        [Obfuscation(Exclude = false, Feature = "-rename")]
        Unknown,

        [Obfuscation(Exclude = false, Feature = "-rename")]
        Scanned,

        [Obfuscation(Exclude = false, Feature = "-rename")]
        Processing,
#pragma warning restore 618
    }
}
