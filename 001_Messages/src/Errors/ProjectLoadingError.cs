/*
 * Error carrying one path string, compared and hashed ignoring case. It has the same shape as
 * ProjectFileNotFoundError but never equals one, because Equals checks for this exact type.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// Path is serialized under "path" for MessagePack; with no JsonProperty, its JSON name is left
    /// to the serializer settings.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class ProjectLoadingError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     The project file path, loading of which caused an error.
        /// </summary>
        [Key("path")]
        public string Path { get; set; }

        /// <summary>
        /// Both serializers build instances through this constructor, which takes the path as its
        /// only argument.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public ProjectLoadingError(string path) => Path = path;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Path, StringComparer.OrdinalIgnoreCase);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is ProjectLoadingError error
            && Path.OrdinalIgnoreCaseEquals(error.Path);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Path, ignoreCase: true);
    }
}
