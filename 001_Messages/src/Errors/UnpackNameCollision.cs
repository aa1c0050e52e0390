/*
 * Serializable error naming an archive and the directory it was to be unpacked into, using the
 * same names as MessagePack and JSON keys. Both paths take part in equality and hashing, ignoring
 * letter case.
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
    public sealed class UnpackNameCollision : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public UnpackNameCollision(string pathToJavaArchive, string unpackedDir)
        {
            PathToJavaArchive = pathToJavaArchive;
            UnpackedDir = unpackedDir;
        }

        [Key("pathToJavaArchive")]
        [JsonProperty("pathToJavaArchive")]
        public string PathToJavaArchive { get; set; }

        [Key("unpackedDir")]
        [JsonProperty("unpackedDir")]
        public string UnpackedDir { get; set; }

        /// <summary>
        /// Fixed at true and excluded from both serialized forms.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        public override int GetHashCode()
        {
            var hash = new HashCode(base.GetHashCode());
            // Both paths hash with OrdinalIgnoreCase, so values equal under the case-insensitive
            // Equals below also hash equally.
            hash = hash.AddText(PathToJavaArchive, StringComparer.OrdinalIgnoreCase);
            hash = hash.AddText(UnpackedDir, StringComparer.OrdinalIgnoreCase);
            return hash; // no cast
        }

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is UnpackNameCollision error
            && PathToJavaArchive.OrdinalIgnoreCaseEquals(error.PathToJavaArchive)
            && UnpackedDir.OrdinalIgnoreCaseEquals(error.UnpackedDir);

        /// <summary>
        /// Adds the two paths after the base state, using the computer's default string handling.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var tempComputer = base.ComputeHash(computer);
            tempComputer = tempComputer.Add(PathToJavaArchive);
            tempComputer = tempComputer.Add(UnpackedDir);
            return tempComputer;
        }
    }
}
