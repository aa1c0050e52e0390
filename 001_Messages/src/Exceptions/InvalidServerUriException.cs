/*
 * A sealed exception for an invalid server URI. It has the three usual constructors plus a public
 * one that rebuilds it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Messages.Exceptions
{
    [Serializable]
    public sealed class InvalidServerUriException : Exception
    {
        public InvalidServerUriException()
        {
        }

        public InvalidServerUriException(string message) : base(message)
        {
        }

        public InvalidServerUriException(string message, Exception inner) : base(message, inner)
        {
        }

        public InvalidServerUriException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
