using System;

namespace AI.Domain.Exceptions
{
    public class InvalidSettingsException : Exception
    {
        public InvalidSettingsException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class InvalidProjectSettingsVersionException : Exception
    {
        /// <summary>
        /// The message is fixed; no constructor takes a message or an inner exception.
        /// </summary>
        public InvalidProjectSettingsVersionException() : base("The project settings are of an incompatible version") { }
    }
}
