/*
 * Error payload holding a collection of compilation messages, marked obsolete.
 * RawCompilationErrors joins the messages for display. Hashing and equality use ordinal string
 * comparison over the collection.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using AI.Common;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    [Obsolete("not used in current version")]
    public sealed class YaraCompilationError : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public YaraCompilationError(IReadOnlyCollection<string> compilationErrors)
        {
            this.CompilationErrors = compilationErrors;
        }

        [Key("compilationErrors")]
        [JsonProperty("compilationErrors")]
        public IReadOnlyCollection<string> CompilationErrors { get; }

        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        [IgnoreMember]
        [JsonIgnore]
        public string RawCompilationErrors
        {
            get
            {
                // A null or empty collection returns an empty string. Otherwise the messages are
                // joined with the platform newline, so ["a","b"] gives "a", a newline, then "b".
                var rawErrors = string.Empty;

                if (this.CompilationErrors != null && this.CompilationErrors.Any())
                {
                    rawErrors = string.Join(Environment.NewLine, this.CompilationErrors);
                }

                return rawErrors;
            }
        }

        public override int GetHashCode()
        {
            return new HashCode(base.GetHashCode()).AddEnumerable(this.CompilationErrors, StringComparer.Ordinal);
        }

        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            // Matches only another YaraCompilationError, comparing the two collections with an
            // ordinal comparer.
            return other is YaraCompilationError otherCompilationErrors
                && this.CompilationErrors.SafeSequenceEqual(otherCompilationErrors.CompilationErrors, StringComparer.Ordinal, false);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            HashCodeComputer currentComputer = base.ComputeHash(computer);

            // A null collection skips the loop, leaving only what the base added.
            if (this.CompilationErrors != null)
            {
                foreach (string compilationError in this.CompilationErrors)
                {
                    currentComputer.Add(compilationError, false);
                }
            }

            return currentComputer;
        }
    }
}
