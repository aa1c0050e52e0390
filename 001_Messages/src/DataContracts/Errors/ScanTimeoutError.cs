/*
 * Records the file being scanned when the whole scan timed out, with the same shape as ScanTimeout
 * but as a distinct type, so the two never compare equal. It always reports content and fills the
 * {fileName} placeholder of the message template with the file name.
 */
using System;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when scanning times out.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanTimeoutError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// ScanTimeoutError instance constructor.
        /// </summary>
        /// <param name="filename"></param>
        [JsonConstructor, SerializationConstructor]
        public ScanTimeoutError(string filename)
        {
            // The parameter is spelled filename and the property FileName, while the serialized
            // keys are Filename in JSON and filename in MessagePack, differing only in case.
            FileName = filename;
        }

        /// <summary>
        /// Currently file being scanned, when timeout occurred.
        /// </summary>
        [Key("filename")]
        [JsonProperty("Filename")]
        public string FileName { get; set; }

        /// <inheritdoc/>
        [IgnoreMember, JsonIgnore]
        public override bool HasContent => true;

        /// <inheritdoc/>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{fileName}", FileName);

        /// <inheritdoc/>
        public override int GetHashCode() => new HashCode(base.GetHashCode())
            .AddText(FileName, StringComparer.OrdinalIgnoreCase)
            .ToHashCode();

        /// <summary>
        /// Comparison ignores case like the OrdinalIgnoreCase text hash, so "C:\Src\A.cs" and
        /// "c:\src\a.cs" count as the same timeout and land in the same hash bucket.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ScanTimeoutError instance &&
            FileName.OrdinalIgnoreCaseEquals(instance.FileName);

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(FileName, /*caseSensitive:*/ true);
    }
}
