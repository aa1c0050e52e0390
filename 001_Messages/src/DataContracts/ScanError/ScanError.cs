/*
 * Closed scan error type created for each sealed error heir, adding the typed, serialized Error
 * property and value-based equality over the same fields that feed the content hash.
 */
using System;
using AI.Common;
using AI.Domain.Scan.Enums;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using Messages.DataContracts.ErrorInfo;
using Messages.DataContracts.ScanError.Abstract;
using Messages.Serialization.JsonConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.ScanError
{
    [MessagePackObject]
    public sealed class ScanError<T> : Abstract.ScanError, IEquatable<Abstract.ScanError>
        where T : ErrorBase, IEquatable<ErrorBase>
    {
        [Newtonsoft.Json.JsonConstructor]
        [SerializationConstructor]
        public ScanError(
            Guid id,
            byte[] hash,
            Guid scanResultId,
            string errorType,
            T error,
            string message,
            Stage scanStage,
            WorkType workType,
            string primaryFile,
            bool isCritical,
            ErrorLevel level) : base(id, hash, scanResultId, errorType, error, message, scanStage, workType, primaryFile, isCritical, level)
        {
        }

        /// <summary>
        /// Hides the base property so the payload is serialized under key 4 with its concrete type;
        /// the constructor accepts only T, so the cast holds.
        /// </summary>
        [Key(4)]
        [JsonProperty("error")]
        public new T Error => (T)base.Error;

        /// <summary>
        /// Combines the same fields as the equality check below, so equal errors get equal hash
        /// codes; Id and PrimaryFile are ignored.
        /// </summary>
        public override int GetHashCode()
        {
            var builder = new AI.Common.HashCode(1479207114);
            builder = builder.AddText(ErrorType);
            builder = builder.Add(Error);
            builder = builder.Add(ScanResultId);
            builder = builder.AddText(Message);
            builder = builder.Add((int)ScanStage);
            builder = builder.Add((int)WorkType);
            builder = builder.Add(IsCritical);

            return (int)builder.Add((byte)Level);
        }

        /// <summary>
        /// Reachable only through the IEquatable&lt;ScanError&gt; interface; another closed type
        /// never matches, strings compare ordinally, and payloads compare through their own Equals.
        /// </summary>
        bool IEquatable<Abstract.ScanError>.Equals(Abstract.ScanError other)
        {
            return other is ScanError<T> typedOther
                && ScanResultId == typedOther.ScanResultId
                && ScanStage == typedOther.ScanStage
                && WorkType == typedOther.WorkType
                && IsCritical == typedOther.IsCritical
                && Level == typedOther.Level
                && string.Equals(ErrorType, typedOther.ErrorType, StringComparison.Ordinal)
                && string.Equals(Message, typedOther.Message, StringComparison.Ordinal)
                && Error.Equals(typedOther.Error);
        }
    }
}
