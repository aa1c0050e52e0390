/*
 * Error record that carries a file path and a language-level string, and is serialized by both
 * Newtonsoft.Json and MessagePack. Equality and both hash methods treat File case-insensitively
 * and UnsupportedLanguageLevel case-sensitively, so instances that compare equal also hash alike.
 * For example, "Src/A.java" with level "x" equals "src/a.java" with "x", but not "src/a.java" with
 * "X".
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// With false, each serialized member needs its own Key attribute, and the string keys below
    /// become the MessagePack map keys.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class LanguageLevelError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// The file where we detect an unsupported Java langauge level.
        /// </summary>
        [Key("file")]
        public string File { get; set; }

        /// <summary>
        /// The Java langauge level.
        /// </summary>
        [Key("unsupportedLanguageLevel")]
        public string UnsupportedLanguageLevel { get; }

        /// <summary>
        /// Both serializers build instances here, and UnsupportedLanguageLevel has no setter, so
        /// this constructor is the only way its value arrives.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public LanguageLevelError(string file, string unsupportedLanguageLevel)
        {
            File = file;
            UnsupportedLanguageLevel = unsupportedLanguageLevel;
        }

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(File, StringComparer.OrdinalIgnoreCase)
                .AddText(UnsupportedLanguageLevel);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is LanguageLevelError error
            && File.OrdinalIgnoreCaseEquals(error.File)
            && UnsupportedLanguageLevel.OrdinalEquals(error.UnsupportedLanguageLevel);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(File, ignoreCase: true)
                .Add(UnsupportedLanguageLevel);
    }
}
