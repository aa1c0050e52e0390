/*
 * Serializable error recording a file and the path where its WEB-INF was looked for, under
 * matching MessagePack and JSON names. Both strings take part in equality and hashing, compared
 * without regard to letter case.
 */
using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.Errors
{
    [MessagePackObject]
    public sealed class WebInfNotFound : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public WebInfNotFound(string fileToDecompile, string pathForWebInf)
        {
            FileToDecompile = fileToDecompile;
            PathForWebInf = pathForWebInf;
        }

        // The name of the file that is missing the WEB-INF path.
        [Key("fileToDecompile")]
        [JsonProperty("fileToDecompile")]
        public string FileToDecompile { get; set; }

        // The path we expected the WEB-INF to be, but it wasn't there.
        [Key("pathForWebInf")]
        [JsonProperty("pathForWebInf")]
        public string PathForWebInf { get; set; }

        /// <summary>
        /// Fixed at true and excluded from both serialized forms.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        public override int GetHashCode()
        {
            var hash = new HashCode(base.GetHashCode());
            // Hashing with OrdinalIgnoreCase keeps hash codes in step with Equals, e.g. "app.war"
            // and "APP.WAR" give equal errors and the same hash.
            hash = hash.AddText(FileToDecompile, StringComparer.OrdinalIgnoreCase);
            hash = hash.AddText(PathForWebInf, StringComparer.OrdinalIgnoreCase);
            return hash; // No cast
        }

        /// <summary>
        /// Explicit implementation, reached only through IEquatable&lt;ErrorBase&gt;; any argument
        /// that is not a WebInfNotFound yields false.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is WebInfNotFound error
            && FileToDecompile.OrdinalIgnoreCaseEquals(error.FileToDecompile)
            && PathForWebInf.OrdinalIgnoreCaseEquals(error.PathForWebInf);

        /// <summary>
        /// Extends the base state with both strings in the same order as GetHashCode.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var tempComputer = base.ComputeHash(computer);
            tempComputer = tempComputer.Add(FileToDecompile);
            tempComputer = tempComputer.Add(PathForWebInf);
            return tempComputer;
        }
    }
}
