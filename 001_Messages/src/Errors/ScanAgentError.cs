/*
 * Error carrying an integer exit code, with the localization and content flags set.
 * FormatErrorMessageInternal replaces "{exitCode}" with ExitCode.ToString(), which formats with
 * the current culture, so "Agent exited with {exitCode}" and code 2 give "Agent exited with 2".
 * Equals and both hashes use the integer value alone, on top of the base hash.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;

namespace Messages.Errors
{
    /// <summary>
    /// The single key "exitCode" holds an int. There is no JsonProperty, so the JSON name follows
    /// the serializer settings.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class ScanAgentError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     The exit code of the scan agent.
        /// </summary>
        [Key("exitCode")]
        public int ExitCode { get; }

        /// <summary>
        ///     Construct a error with the provided exit code.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public ScanAgentError(int exitCode) => ExitCode = exitCode;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool UseLocalization => true;

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{exitCode}", ExitCode.ToString());

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .Add(ExitCode);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is ScanAgentError error
            && ExitCode == error.ExitCode;

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(ExitCode);
    }
}
