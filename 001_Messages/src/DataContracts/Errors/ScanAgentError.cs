/*
 * Carries the integer exit code of a terminated job-agent as an error that serializes under the
 * key exitCode in both MessagePack and Json.NET, always reports content and opts into
 * localization. The exit code feeds the message template, the hash and equality alike, so all
 * three agree: for example, exit code 3 turns a template "Agent exited with {exitCode}" into
 * "Agent exited with 3".
 */
using System;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when job-agent terminates.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanAgentError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// ScanAgentError instance constructor.
        /// </summary>
        /// <param name="exitCode"></param>
        [JsonConstructor, SerializationConstructor]
        public ScanAgentError(int exitCode)
        {
            ExitCode = exitCode;
        }

        /// <summary>
        /// Job-agent termination code.
        /// </summary>
        [Key("exitCode")]
        public int ExitCode { get; }

        /// <inheritdoc/>
        [IgnoreMember, JsonIgnore]
        public override bool HasContent => true;

        /// <inheritdoc/>
        [IgnoreMember, JsonIgnore]
        public override bool UseLocalization => true;

        /// <inheritdoc/>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{exitCode}", ExitCode.ToString());

        /// <inheritdoc/>
        public override int GetHashCode() => new HashCode(base.GetHashCode())
            .Add(ExitCode)
            .ToHashCode();

        /// <summary>
        /// Only another ScanAgentError with the same exit code matches, which fits the hash, as it
        /// mixes nothing but ExitCode into the base value.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ScanAgentError instance &&
            ExitCode == instance.ExitCode;

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(ExitCode);
    }
}
