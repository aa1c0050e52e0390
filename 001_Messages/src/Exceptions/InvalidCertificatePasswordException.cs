/*
 * A sealed exception for an invalid certificate password. Its serialization constructor is
 * private, which the serialization infrastructure can still reach by reflection.
 */
using System;
using System.Runtime.Serialization;

namespace Messages.Exceptions
{
    [Serializable]
    public sealed class InvalidCertificatePasswordException : Exception
    {
        public InvalidCertificatePasswordException()
        {
        }

        public InvalidCertificatePasswordException(string message) : base(message)
        {
        }

        public InvalidCertificatePasswordException(string message, Exception inner) : base(message, inner)
        {
        }

        private InvalidCertificatePasswordException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
