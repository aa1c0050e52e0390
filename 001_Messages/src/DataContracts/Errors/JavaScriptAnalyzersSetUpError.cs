using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Error set up analyzers for files path
    /// </summary>
    [MessagePackObject]
    public class JavaScriptAnalyzersSetUpError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is JavaScriptAnalyzersSetUpError;
    }
}
