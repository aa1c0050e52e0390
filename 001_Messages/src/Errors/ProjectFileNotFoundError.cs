/*
 * Error holding one path, compared and hashed ignoring case, so "C:/App/a.csproj" and
 * "c:/app/A.CSPROJ" count as the same error with the same hash.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// Path is the only serialized member. It has a MessagePack key but no JsonProperty, so its
    /// JSON name follows the serializer settings.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class ProjectFileNotFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     The file path of the project file that could not be found.
        /// </summary>
        [Key("path")]
        public string Path { get; set; }

        /// <summary>
        /// Deserializers pass the path in here, and the public setter still lets callers replace it
        /// afterwards.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public ProjectFileNotFoundError(string path) => Path = path;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Path, StringComparer.OrdinalIgnoreCase);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is ProjectFileNotFoundError error
            && Path.OrdinalIgnoreCaseEquals(error.Path);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Path, ignoreCase: true);
    }
}
