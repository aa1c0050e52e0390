/*
 * Exception for repository operations that always carries a RepositoryErrorCode; each of the four
 * constructors requires one and otherwise mirrors a standard Exception constructor: no message, a
 * message, a message with an inner exception, and serialization data.
 */
using System;
using System.Runtime.Serialization;
using Repository.Common.Common;

namespace Repository.Common.Exceptions;

public sealed class RepositoryException : Exception
{
    public RepositoryException(RepositoryErrorCode errorCode)
    {
        ErrorCode = errorCode;
    }

    public RepositoryException(RepositoryErrorCode errorCode, string message) : base(message)
    {
        ErrorCode = errorCode;
    }

    public RepositoryException(RepositoryErrorCode errorCode, string message, Exception innerException) : base(
        message, innerException)
    {
        ErrorCode = errorCode;
    }

    public RepositoryException(RepositoryErrorCode errorCode, SerializationInfo info, StreamingContext context) : base(info, context)
    {
		ErrorCode = errorCode;
    }

    /// <summary>
    /// Read-only and set once at construction, so callers can branch on the code instead of parsing
    /// the message.
    /// </summary>
    public RepositoryErrorCode ErrorCode { get; }
}
