/*
 * Serializable error carrying the list of messages from a failed YARA rule compilation, plus the
 * same messages joined into one string. Equality and hashing compare the messages ordinally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.Errors
{
    [MessagePackObject]
    public sealed class YaraCompilationError : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public YaraCompilationError(IReadOnlyCollection<string> compilationErrors)
        {
            CompilationErrors = compilationErrors;
        }

        [Key("compilationErrors")]
        [JsonProperty("compilationErrors")]
        public IReadOnlyCollection<string> CompilationErrors { get; }
        /// <summary>
        /// Fixed at true and not serialized in either format.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        [IgnoreMember]
        [JsonIgnore]
        public string RawCompilationErrors
        {
            get
            {
                // Empty string for a null or empty list; otherwise the entries are joined by
                // Environment.NewLine, e.g. ["e1", "e2"] gives e1, a newline, then e2.
                var rawErrors = string.Empty;
                if (CompilationErrors != null && CompilationErrors.Any())
                {
                    rawErrors = String.Join(Environment.NewLine, CompilationErrors);
                }
                return rawErrors;
            }
        }

        /// <summary>
        /// Uses StringComparer.Ordinal for the entries, the same comparer that Equals passes to
        /// SafeSequenceEqual.
        /// </summary>
        public override int GetHashCode() =>
            new HashCode(base.GetHashCode())
                .AddEnumerable(CompilationErrors, StringComparer.Ordinal); // No cast

        /// <summary>
        /// Explicit implementation reached through IEquatable&lt;ErrorBase&gt;; an error of any
        /// other type yields false.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is YaraCompilationError error
            && CompilationErrors.SafeSequenceEqual(error.CompilationErrors, StringComparer.Ordinal);

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var tempComputer = base.ComputeHash(computer);
            // A null list adds nothing, leaving the base result.
            if (CompilationErrors != null)
            {
                foreach (var entry in CompilationErrors)
                {
                    tempComputer.Add(entry, ignoreCase: false);
                }
            }
            return tempComputer;
        }
    }
}
