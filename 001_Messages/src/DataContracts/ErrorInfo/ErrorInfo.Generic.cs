/*
 * Binds an ErrorInfo to one concrete error type T, so the error comes back typed after a
 * MessagePack or JSON round trip and can be compared and hashed by value. Instances are built in
 * one of two ways. ErrorInfo.Create calls the first constructor through a compiled delegate. The
 * second constructor lets the base class derive ErrorType from the error itself.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;
using System;
using AI.Common;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.ErrorInfo
{
    [MessagePackObject]
    public sealed class ErrorInfo<T> : ErrorInfo, IErrorInfo<T>, IEquatable<ErrorInfo>
        where T : ErrorBase, IEquatable<ErrorBase>
    {
        [JsonConstructor, SerializationConstructor]
        public ErrorInfo(string errorType, T error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
            : base(errorType, error, message, isCritical, physicalPath, level)
        {
        }

        public ErrorInfo(T error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error)
            : base(error, message, isCritical, physicalPath, level)
        {
        }

        /// <summary>
        /// MessagePack key 1 is filled from this typed property, because both serializers ignore
        /// the base Error. The cast holds because both constructors pass a T to the base.
        /// </summary>
        [Key(1)]
        public new T Error => (T)base.Error;

        /// <summary>
        /// PhysicalPath takes no part in this hash or in the equality below, so infos that differ
        /// only in path hash and compare alike. The chained result converts to int on return.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode(398059167);
            hashCode = hashCode.AddText(this.ErrorType, StringComparer.Ordinal);
            hashCode = hashCode.Add(this.Error, null);
            hashCode = hashCode.Add(this.Message, StringComparer.Ordinal);
            hashCode = hashCode.Add(this.IsCritical);
            return hashCode.Add((byte)this.Level);
        }

        bool IEquatable<ErrorInfo>.Equals(ErrorInfo other)
        {
            // Only another ErrorInfo of the same T can match. The cast sends the error comparison
            // to the error class's explicit IEquatable<ErrorBase> implementation.
            return other is ErrorInfo<T> thisType
                && this.IsCritical == thisType.IsCritical
                && this.Level == thisType.Level
                && String.Equals(this.ErrorType, thisType.ErrorType, StringComparison.Ordinal)
                && String.Equals(this.Message, thisType.Message, StringComparison.Ordinal)
                && ((IEquatable<ErrorBase>)this.Error).Equals(thisType.Error);
        }
    }
}
