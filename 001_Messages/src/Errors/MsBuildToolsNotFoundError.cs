using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// Error for MSBuild tools of a version that was not found. It has no MessagePackObject
    /// attribute, unlike its siblings, yet still uses Key on its member. The version replaces
    /// "{version}" in the message template and compares ordinally.
    /// </summary>
    public sealed class MsBuildToolsNotFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     The version of .Net framework we are searching on the machine.
        /// </summary>
        [Key("version")]
        [JsonProperty("Version")]
        public string Version { get; }

        /// <summary>
        ///     Constructs an error for MSBuild tools of the given version that could not be found.
        /// </summary>
        /// <param name="version">The version required by the project.</param>
        [JsonConstructor, SerializationConstructor]
        public MsBuildToolsNotFoundError(string version) => Version = version;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{version}", Version);

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Version);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is MsBuildToolsNotFoundError error
            && Version.OrdinalEquals(error.Version);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Version);
    }
}
