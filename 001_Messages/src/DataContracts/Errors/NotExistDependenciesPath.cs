/*
 * Describes a dependency path that does not exist for a given scan app type, built by both the
 * JSON and the MessagePack serializers through one constructor. The two values feed message
 * formatting, equality and the hash, which must agree with each other.
 */
using System;

using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Not existing dependency path
    /// </summary>
    [MessagePackObject]
    public class NotExistDependenciesPath : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public NotExistDependenciesPath(string path, ScanAppType appType)
        {
            // Both values are stored as given, so a null path is kept.
            Path = path;
            AppType = appType;
        }

        /// <summary>
        /// Dependency type which was analyzed
        /// </summary>
        [Key("appType")]
        [JsonProperty("AppType")]
        public ScanAppType AppType { get; }

        /// <summary>
        /// Not existed dependency path
        /// </summary>
        [Key("path")]
        [JsonProperty("Path")]
        public string Path { get; }

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            // A null Path makes Replace drop the "{path}" placeholder; an AppType value outside
            // the enum's names prints as its number.
            return message
                .Replace("{appType}", AppType.ToString())
                .Replace("{path}", Path);
        }

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // String == is ordinal and case-sensitive, and two null paths count as equal.
            return other is NotExistDependenciesPath error && Path == error.Path && AppType == error.AppType;
        }

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(Path).Add(AppType.ToString());

        #endregion
    }
}
