/*
 * Serializable error carrying a single directory path, with case-insensitive equality and hashing
 * over that path.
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
    public sealed class WebSiteDirectoryNotFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public WebSiteDirectoryNotFoundError(string path)
        {
            Path = path;
        }

        [Key("path")]
        public string Path { get; set; }

        /// <summary>
        /// Fixed at true and kept out of both serialized forms.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        /// <summary>
        /// Seeds from the base hash and adds the path with OrdinalIgnoreCase, matching the
        /// case-insensitive comparison in Equals.
        /// </summary>
        public override int GetHashCode() =>
            new HashCode(base.GetHashCode()).AddText(Path, StringComparer.OrdinalIgnoreCase); // No cast

        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is WebSiteDirectoryNotFoundError error && Path.OrdinalIgnoreCaseEquals(error.Path);

        /// <summary>
        /// Appends the path to the base state using the computer's default string handling.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => 
            base.ComputeHash(computer).Add(Path);
    }
}
