/*
 * An abstract base exception that keeps an error string separate from its message and inner
 * exception.
 */
using System;

namespace Messages.Exceptions
{
    public abstract class ExceptionWithErrorCode : Exception
    {
        protected ExceptionWithErrorCode(string message, string error, Exception innerException) : base(message, innerException)
        {
            Error = error;
        }

        public string Error { get; }
    }
}
