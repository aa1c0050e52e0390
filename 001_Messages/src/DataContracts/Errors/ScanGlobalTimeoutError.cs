/*
 * Records which core type hit the global scan timeout, serialized under coreType in both
 * MessagePack and Json.NET, and always reports content. The core type fills the {coreType}
 * placeholder of the message template, and equality and the text hash both ignore case, so
 * "Python" and "python" compare equal and also hash equal.
 */
using System;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using AI.Common;
using Utilities.Common.Extensions;
using Utilities.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when core times out.
    /// </summary>
    public class ScanGlobalTimeoutError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// ScanGlobalTimeoutError instance constructor.
        /// </summary>
        /// <param name="coreType"></param>
        [JsonConstructor, SerializationConstructor]
        public ScanGlobalTimeoutError(string coreType)
        {
            // Stored as given; a null core type makes the template lose its {coreType} placeholder
            // entirely, since string.Replace removes matches when the replacement is null.
            CoreType = coreType;
        }

        /// <summary>
        /// Type of the core that timed out.
        /// </summary>
        [Key("coreType")]
        [JsonProperty("coreType")]
        public string CoreType { get; set; }

        /// <inheritdoc/>
        [IgnoreMember, JsonIgnore]
        public override bool HasContent => true;

        /// <inheritdoc/>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{coreType}", CoreType);

        /// <inheritdoc/>
        public override int GetHashCode() => new HashCode(base.GetHashCode())
            .AddText(CoreType, StringComparer.OrdinalIgnoreCase)
            .ToHashCode();

        /// <summary>
        /// The class is not sealed, so this type test also accepts subclasses carrying the same
        /// core type.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ScanGlobalTimeoutError instance &&
            CoreType.OrdinalIgnoreCaseEquals(instance.CoreType);

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(CoreType, /*caseSensitive:*/ true);
    }
}
