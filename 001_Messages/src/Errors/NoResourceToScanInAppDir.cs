/*
 * Error holding a resource string and an application-directory string, with the localization and
 * content flags both on. AppDir may pack several directories joined by '|'. AppDirResult splits
 * it, drops empty pieces and rejoins them with Environment.NewLine, so "a||b|" becomes "a" and "b"
 * on two lines, and a null AppDir gives an empty string. Equals, GetHashCode and ComputeHash all
 * compare both fields ignoring case, which keeps the three consistent.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// The Key and JsonProperty names match, so both wire formats carry resourceToScan and appDir
    /// under the same names, while AppDirResult is left out of both.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class NoResourceToScanInAppDir : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     List of various resources folders we care about searching.
        /// </summary>
        [Key("resourceToScan")]
        [JsonProperty("resourceToScan")]
        public string ResourceToScan { get; set; }

        /// <summary>
        ///     List of App folders being searched.
        /// </summary>
        [Key("appDir")]
        [JsonProperty("appDir")]
        public string AppDir { get; set; }

        /// <summary>
        ///     List of application directories, one per line.
        /// </summary>
        [JsonIgnore, IgnoreMember]
        public string AppDirResult => string.Join(Environment.NewLine, (AppDir ?? string.Empty).Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries));

        /// <summary>
        /// Deserializers fill both fields through this constructor, and the public setters still
        /// allow changes afterwards.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public NoResourceToScanInAppDir(string resourceToScan, string appDir)
        {
            ResourceToScan = resourceToScan;
            AppDir = appDir;
        }

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool UseLocalization => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(ResourceToScan, StringComparer.OrdinalIgnoreCase)
                .AddText(AppDir, StringComparer.OrdinalIgnoreCase);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is NoResourceToScanInAppDir error
            && ResourceToScan.OrdinalIgnoreCaseEquals(error.ResourceToScan)
            && AppDir.OrdinalIgnoreCaseEquals(error.AppDir);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(ResourceToScan, ignoreCase: true)
                .Add(AppDir, ignoreCase: true);
    }
}
