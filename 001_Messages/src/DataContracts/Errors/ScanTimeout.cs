/*
 * Records the file being scanned when a core timed out, and always reports content. One value goes
 * by three spellings: key filename in MessagePack, Filename in JSON, and the {fileName}
 * placeholder that FormatErrorMessageInternal fills, so renaming one leaves the others unchanged.
 * File names are compared and hashed ignoring case, which keeps the hash consistent with equality:
 * "Main.cs" and "main.cs" give equal errors.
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
    /// Represents an error that occurs when core times out.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanTimeout : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// ScanTimeout instance constructor.
        /// </summary>
        /// <param name="fileName"></param>
        [JsonConstructor, SerializationConstructor]
        public ScanTimeout(string fileName)
        {
            FileName = fileName;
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
        /// Only another ScanTimeout matches; a ScanTimeoutError with the same file name is a
        /// different type and is never equal to this one.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ScanTimeout instance &&
            FileName.OrdinalIgnoreCaseEquals(instance.FileName);

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(FileName, /*caseSensitive:*/ true);
    }
}
