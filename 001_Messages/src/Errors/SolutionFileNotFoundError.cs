/*
 * Error holding one directory path string, compared and hashed ignoring case, so "D:/Repo" and
 * "d:/repo" give equal errors with equal hashes.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// Path is the single serialized member, keyed "path" for MessagePack. JSON naming has no
    /// attribute and follows the serializer settings.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class SolutionFileNotFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     The file path to directory containing a solution file that could not be found.
        /// </summary>
        [Key("path")]
        public string Path { get; set; }

        /// <summary>
        /// Deserializers set Path through this parameter, and its public setter allows changes
        /// after construction.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public SolutionFileNotFoundError(string path) => Path = path;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Path, StringComparer.OrdinalIgnoreCase);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is SolutionFileNotFoundError error
            && Path.OrdinalIgnoreCaseEquals(error.Path);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Path, ignoreCase: true);
    }
}
