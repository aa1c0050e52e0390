/*
 * Reports that a dependency for one scan application type could not be downloaded, serialized
 * under appType in MessagePack and AppType in JSON. The enum value's name, from ToString, fills
 * the {appType} placeholder of the message template.
 */
using System;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an irrecoverable download error.
    /// </summary>
    [MessagePackObject]
    public class UnavailableDownloadDependency : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Download dependency constructor.
        /// </summary>
        /// <param name="appType"></param>
        [JsonConstructor, SerializationConstructor]
        public UnavailableDownloadDependency(ScanAppType appType)
        {
            AppType = appType;
        }

        /// <summary>
        /// Enumeration of applicaton types. e.g. flawfinder, roslynator
        /// </summary>
        [Key("appType")]
        [JsonProperty("AppType")]
        public ScanAppType AppType { get; }

        /// <inheritdoc/>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) => 
            message.Replace("{appType}", AppType.ToString());

        /// <summary>
        /// The class is not sealed, so a subclass with the same AppType also matches this type
        /// test.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is UnavailableDownloadDependency instance &&
            AppType == instance.AppType;

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashing the enum's name rather than its number still agrees with equality, because
            // equal enum values always yield the same name.
            var computer = new AI.Common.HashCode(base.GetHashCode());
            return computer.Add(AppType.ToString()).ToHashCode();
        }
    }
}
