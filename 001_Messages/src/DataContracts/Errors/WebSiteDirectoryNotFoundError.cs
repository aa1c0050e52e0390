/*
 * Error payload holding one directory path, compared and hashed without regard to letter case.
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
    public sealed class WebSiteDirectoryNotFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public WebSiteDirectoryNotFoundError(string path)
        {
            this.Path = path;
        }

        /// <summary>
        /// MessagePack uses the key "path"; JSON has no JsonProperty here and uses the property
        /// name Path.
        /// </summary>
        [Key("path")]
        public string Path { get; set; }

        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        public override int GetHashCode()
        {
            // The case-insensitive hash agrees with the case-insensitive Equals below.
            return new HashCode(base.GetHashCode()).AddText(this.Path, StringComparer.OrdinalIgnoreCase);
        }

        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            return other is WebSiteDirectoryNotFoundError otherWebSiteDirectoryNotFound
                && this.Path.OrdinalIgnoreCaseEquals(otherWebSiteDirectoryNotFound.Path, false);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Adds the path after the type name.
            return base.ComputeHash(computer).Add(this.Path, true);
        }
    }
}
