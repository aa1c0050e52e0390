/*
 * A sealed exception for an invalid access token. It has the three usual constructors plus a
 * public one that rebuilds it from SerializationInfo, matching its Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Messages.Exceptions
{
    [Serializable]
    public sealed class InvalidAccessTokenException : Exception
    {
        public InvalidAccessTokenException()
        {
        }

        public InvalidAccessTokenException(string message) : base(message)
        {
        }

        public InvalidAccessTokenException(string message, Exception inner) : base(message, inner)
        {
        }

        public InvalidAccessTokenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
