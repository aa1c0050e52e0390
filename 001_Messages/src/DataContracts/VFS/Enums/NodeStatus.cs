using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.VFS.Enums
{
    /// <summary>
    /// Possible node statuses
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NodeStatus : byte
    {
        /// <summary>
        /// Unknown yet
        /// </summary>
        [Obfuscation(Exclude = false, Feature = "-rename")]
        Unknown,

        /// <summary>
        /// Scanned
        /// </summary>
        [Obfuscation(Exclude = false, Feature = "-rename")]
        Scanned,

        /// <summary>
        /// Analyzing in progress
        /// </summary>
        [Obfuscation(Exclude = false, Feature = "-rename")]
        Processing
    }
}
