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
    /// No resource to scan found warning
    /// </summary>
    [MessagePackObject]
    public sealed class NoResourceToScanInAppDir : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public NoResourceToScanInAppDir(string resourceToScan, string appDir)
        {
            // Both properties have public setters and take part in hashing. Changing them after
            // the record is stored in a hashed collection breaks lookups.
            ResourceToScan = resourceToScan;
            AppDir = appDir;
        }

        /// <summary>
        /// Information about what were we looking for
        /// </summary>
        [Key("resourceToScan")]
        [JsonProperty("resourceToScan")]
        public string ResourceToScan { get; set; }

        /// <summary>
        /// App dir directories separated by '|'
        /// </summary>
        [Key("appDir")]
        [JsonProperty("appDir")]
        public string AppDir { get; set; }

        /// <summary>
        /// AppDirResult to be use for response
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public string AppDirResult => string.Join(Environment.NewLine, (AppDir ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc/>
        [JsonIgnore]
        [IgnoreMember]
        public override bool UseLocalization => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(ResourceToScan, StringComparer.OrdinalIgnoreCase).Add(AppDir, StringComparer.OrdinalIgnoreCase);

        #region IEquatable implementation
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is NoResourceToScanInAppDir error &&
                ResourceToScan.OrdinalIgnoreCaseEquals(error.ResourceToScan) &&
                AppDir.OrdinalIgnoreCaseEquals(error.AppDir);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Both fields are hashed case-insensitively, matching the OrdinalIgnoreCaseEquals
            // checks and the OrdinalIgnoreCase comparers in GetHashCode.
            HashCodeComputer ret = base.ComputeHash(computer);

            ret = ret.Add(ResourceToScan, true);
            return ret.Add(AppDir, true);
        }
        #endregion
    }
}
