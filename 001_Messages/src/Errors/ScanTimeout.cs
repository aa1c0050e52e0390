/*
 * Error naming one file, compared and hashed ignoring case, so "A.cs" and "a.CS" are equal. The
 * name replaces "{fileName}" in the message, so "Timed out on {fileName}" with "a.cs" gives "Timed
 * out on a.cs".
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class ScanTimeout : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// The names differ only in case: MessagePack uses "filename", JSON uses "Filename", and
        /// the message placeholder is "{fileName}".
        /// </summary>
        [Key("filename")]
        [JsonProperty("Filename")]
        public string FileName { get; set; }

        /// <summary>
        /// Both deserializers create instances through this constructor, and FileName also has a
        /// public setter for later changes.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public ScanTimeout(string fileName) => FileName = fileName;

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
            other is ScanTimeout error
            && FileName.OrdinalIgnoreCaseEquals(error.FileName);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(FileName, ignoreCase: true);
    }
}
