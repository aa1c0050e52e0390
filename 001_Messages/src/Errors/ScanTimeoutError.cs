/*
 * Error carrying one file name, with the same wire names, "{fileName}" placeholder and
 * case-insensitive rules as ScanTimeout. Because it is a separate type, its Equals rejects a
 * ScanTimeout even when both hold the same file name, so "a.cs" and "A.CS" match only within the
 * same class.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// FileName is the only serialized member; its MessagePack key "filename" and its JSON name
    /// "Filename" differ only in case.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class ScanTimeoutError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     The name of the file whose bom was generated before giving the scan time out error.
        /// </summary>
        [Key("filename")]
        [JsonProperty("Filename")]
        public string FileName { get; set; }

        /// <summary>
        /// The parameter is spelled "filename", matching the MessagePack key, and deserializers
        /// build instances through it.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public ScanTimeoutError(string filename) => FileName = filename;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{fileName}", FileName);

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(FileName, StringComparer.OrdinalIgnoreCase);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is ScanTimeoutError error
            && FileName.OrdinalIgnoreCaseEquals(error.FileName);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(FileName, ignoreCase: true);
    }
}
