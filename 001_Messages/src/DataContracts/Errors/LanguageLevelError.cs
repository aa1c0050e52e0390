using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// File unsupported language level error
    /// </summary>
    [MessagePackObject]
    public sealed class LanguageLevelError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public LanguageLevelError(string file, string unsupportedLanguageLevel)
        {
            // File has a public setter, so it can change after construction. Changing it while the
            // record is a dictionary key or set member alters its hash and strands the entry.
            File = file;
            UnsupportedLanguageLevel = unsupportedLanguageLevel;
        }

        /// <summary>
        /// Name of the error file
        /// </summary>
        [Key("file")]
        public string File { get; set; }

        /// <summary>
        /// Language level violating ERA supported language level
        /// </summary>
        [Key("unsupportedLanguageLevel")]
        public string UnsupportedLanguageLevel { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(File, StringComparer.OrdinalIgnoreCase).Add(UnsupportedLanguageLevel);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is LanguageLevelError error
                && File.OrdinalIgnoreCaseEquals(error.File)
                && UnsupportedLanguageLevel.OrdinalEquals(error.UnsupportedLanguageLevel);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The file name is hashed case-insensitively, while the language level is hashed
            // case-sensitively. This matches the mix of comparisons in Equals.
            HashCodeComputer ret = base.ComputeHash(computer);

            // Passing true keeps the hash case-insensitive for File. Without it, "A.java" and
            // "a.java" would be equal but hash apart.
            ret = ret.Add(File, true);
            return ret.Add(UnsupportedLanguageLevel);
        }
        #endregion
    }
}
