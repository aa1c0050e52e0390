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
    /// Represents an error that occurs when http response code is different from 200.
    /// </summary>
    [MessagePackObject]
    public sealed class TargetHttpError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// TargetHttpError instance constructor.
        /// </summary>
        /// <param name="responseCode"></param>
        [JsonConstructor, SerializationConstructor]
        public TargetHttpError(int responseCode)
        {
            // The response code is stored as given, and the constructor does not check its range.
            // It is the only value used by equality and both hashes.
            ResponseCode = responseCode;
        }

        /// <summary>
        /// Target response code.
        /// </summary>
        [Key("responseCode")]
        [JsonProperty("responseCode")]
        public int ResponseCode { get; }

        /// <inheritdoc/>
        public override int GetHashCode() => new HashCode(base.GetHashCode())
            .Add(ResponseCode)
            .ToHashCode();

        /// <summary>
        /// Two errors are equal only when their integer response codes match. This agrees with
        /// GetHashCode and ComputeHash, which each add just this one value after the base hash.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is TargetHttpError instance &&
            ResponseCode == instance.ResponseCode;

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(ResponseCode);
    }
}
