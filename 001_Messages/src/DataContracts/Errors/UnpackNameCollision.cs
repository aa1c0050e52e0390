/*
 * Error payload naming an archive and the directory it was to be unpacked into. Both paths
 * serialize under camelCase keys in MessagePack and JSON. Equality and GetHashCode compare the
 * paths ordinally, ignoring case, so paths that differ only in letter case count as the same error
 * and hash alike.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using AI.Common;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class UnpackNameCollision : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public UnpackNameCollision(string pathToJavaArchive, string unpackedDir)
        {
            this.PathToJavaArchive = pathToJavaArchive;
            this.UnpackedDir = unpackedDir;
        }

        /// <summary>
        /// String keys make MessagePack write this object as a map, not an array.
        /// </summary>
        [Key("pathToJavaArchive")]
        [JsonProperty("pathToJavaArchive")]
        public string PathToJavaArchive { get; set; }

        [Key("unpackedDir")]
        [JsonProperty("unpackedDir")]
        public string UnpackedDir { get; set; }

        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        /// <summary>
        /// Seeding from the base hash keeps this distinct from another class with the same strings.
        /// </summary>
        public override int GetHashCode()
        {
            return new HashCode(base.GetHashCode())
                .AddText(this.PathToJavaArchive, StringComparer.OrdinalIgnoreCase)
                .AddText(this.UnpackedDir, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matches only another UnpackNameCollision.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            return other is UnpackNameCollision otherUnpackNameCollision
                && this.PathToJavaArchive.OrdinalIgnoreCaseEquals(otherUnpackNameCollision.PathToJavaArchive, false)
                && this.UnpackedDir.OrdinalIgnoreCaseEquals(otherUnpackNameCollision.UnpackedDir, false);
        }

        /// <summary>
        /// Adds both paths after the type name, passing true for each.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            HashCodeComputer currentComputer = base.ComputeHash(computer);
            currentComputer = currentComputer.Add(this.PathToJavaArchive, true);
            return currentComputer.Add(this.UnpackedDir, true);
        }
    }
}
