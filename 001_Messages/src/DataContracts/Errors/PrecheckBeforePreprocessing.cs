using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when precheck failed.
    /// </summary>
    [MessagePackObject]
    public sealed class PrecheckBeforePreprocessing : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error carries no data, so any two instances are equal and only the type is
        /// compared.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PrecheckBeforePreprocessing;
    }
}
