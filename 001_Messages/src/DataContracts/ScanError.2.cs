/*
 * Binds a scan error to one concrete error type T, re-exposing the base's Error as T so it is
 * serialized under MessagePack key 4 and JSON name "error", which the base class ignores. Hashing
 * and equality cover the same fields and leave out Id, Hash and PrimaryFile.
 */
using System;
using Utilities.Common;
using AI.Common;
using MessagePack;
using Messages.Cxx.DataContracts;
using Messages.DataContracts.Enums;
using Messages.Errors;
using Newtonsoft.Json;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class ScanError<T> : ScanError, IEquatable<ScanError>
        where T : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Accepts a T, so the cast in Error cannot fail for instances built here.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public ScanError(Guid id, byte[] hash, Guid scanResultId, string errorType, T error, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical, ErrorLevel level)
            : base(id, hash, scanResultId, errorType, error, message, scanStage, workType, primaryFile, isCritical, level)
        {
        }

        [Key(4)]
        [JsonProperty("error")]
        public new T Error => (T)base.Error;

        /// <summary>
        /// Covers the same fields that the comparison below checks.
        /// </summary>
        public override int GetHashCode() => HashCode.Create()
                                                     .AddText(ErrorType)
                                                     .Add(Error)
                                                     .Add(ScanResultId)
                                                     .AddText(Message)
                                                     .Add((int)ScanStage)
                                                     .Add((int)WorkType)
                                                     .Add(IsCritical)
                                                     .Add((byte)Level);

        /// <summary>
        /// Explicit implementation, so it is reached only through IEquatable&lt;ScanError&gt;;
        /// errors with a different T are never equal, and value fields are compared before the
        /// strings and the error.
        /// </summary>
        bool IEquatable<ScanError>.Equals(ScanError other)
        {
            return other is ScanError<T> obj
                   && ScanResultId == obj.ScanResultId
                   && ScanStage == obj.ScanStage
                   && WorkType == obj.WorkType
                   && IsCritical == obj.IsCritical
                   && Level == obj.Level
                   && string.Equals(ErrorType, obj.ErrorType, StringComparison.Ordinal)
                   && string.Equals(Message, obj.Message, StringComparison.Ordinal)
                   && Error.Equals(obj.Error);
        }
    }
}
