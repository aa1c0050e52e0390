/*
 * Byte-backed processing state of a virtual file system node. Because of StringEnumConverter,
 * Json.NET writes and reads it by member name, for example "Scanned" rather than 1, so renaming a
 * member changes the JSON text.
 */
#region Usings

using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#endregion

namespace Messages.DataContracts.VFS
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NodeStatus : byte
    {
        [Obfuscation(Exclude = false, Feature = "-rename")]
        Unknown,

        [Obfuscation(Exclude = false, Feature = "-rename")]
        Scanned,

        [Obfuscation(Exclude = false, Feature = "-rename")]
        Processing
    }
}
