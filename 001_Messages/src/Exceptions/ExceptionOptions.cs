/*
 * Marks an exception as handled by adding a private key object to its Data dictionary, and tests
 * for the mark by looking that key up.
 */
using System;
using System.Runtime.CompilerServices;

namespace Messages.Exceptions
{
    public static class ExceptionOptions
    {
        private static readonly object _isHandled;

        static ExceptionOptions()
        {
            _isHandled = new object();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsHandledException(this Exception exception)
        {
            return exception.Data.Contains(_isHandled);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetHandledException(this Exception exception)
        {
            // Call this only once per exception, because Data.Add throws when the key is already
            // present.
            exception.Data.Add(_isHandled, null);
        }
    }
}
