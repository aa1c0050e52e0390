/*
 * Error payload pairing a path with a ScanAppType, whose values fill the {appType} and {path}
 * placeholders of its message. Unlike the other path errors, equality compares Path
 * case-sensitively.
 */
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using AI.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public class WrongDependenciesPath : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public WrongDependenciesPath(string path, ScanAppType appType)
        {
            this.Path = path;
            this.AppType = appType;
        }

        [Key("appType")]
        [JsonProperty("AppType")]
        public ScanAppType AppType { get; }

        [Key("path")]
        [JsonProperty("Path")]
        public string Path { get; }

        /// <summary>
        /// Example: "{path} ({appType})" with a null Path yields " (", then the enum member name,
        /// then ")". message is non-null because FormatErrorMessage filters out null first.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message.Replace("{appType}", this.AppType.ToString()).Replace("{path}", this.Path ?? string.Empty);
        }

        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            return other is WrongDependenciesPath otherWrongDependenciesPathError
                && this.Path == otherWrongDependenciesPathError.Path
                && this.AppType == otherWrongDependenciesPathError.AppType;
        }

        public override int GetHashCode()
        {
            // AppType is hashed by its member name, so equal values give equal hashes, as Equals
            // requires.
            return new HashCode(base.GetHashCode()).Add(this.Path).Add(this.AppType.ToString());
        }
    }
}
