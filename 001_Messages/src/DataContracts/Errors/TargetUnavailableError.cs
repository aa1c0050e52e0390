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
    /// Represents an error that occurs when target is unreachable.
    /// </summary>
    [MessagePackObject]
    public sealed class TargetUnavailableError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// TargetUnavailableError instance constructor.
        /// </summary>
        /// <param name="code"></param>
        [JsonConstructor, SerializationConstructor]
        public TargetUnavailableError(int code)
        {
            // The code is stored as given, without any range check, and it is the only value used
            // for equality and hashing. Code has a public setter, so changing it after the error
            // is placed in a hashed set or dictionary breaks lookups.
            Code = code;
        }

        /// <summary>
        /// Http Response Code.
        /// </summary>
        [Key("code")]
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <inheritdoc/>
        public override int GetHashCode() => new HashCode(base.GetHashCode())
            .Add(Code)
            .ToHashCode();

        /// <summary>
        /// Equal errors are those with the same integer code. This matches the Add(Code) calls in
        /// GetHashCode and ComputeHash.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is TargetUnavailableError instance &&
            Code == instance.Code;

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(Code);
    }
}
