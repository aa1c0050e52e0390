using System;
using System.Collections.Generic;

namespace Utilities.Common.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// True when the exception, an inner exception or an aggregated one is a cancellation.
        /// </summary>
        public static bool IsCanceledException(this Exception exception) => exception.TryGetExceptionOfType(out OperationCanceledException _);

        /// <summary>
        /// Finds the first exception of type T in the exception itself, its inner exceptions and the
        /// exceptions an AggregateException holds.
        /// </summary>
        public static bool TryGetExceptionOfType<T>(this Exception exception, out T found) where T : Exception
        {
            foreach (var item in Flatten(exception))
            {
                if (item is T typed)
                {
                    found = typed;
                    return true;
                }
            }

            found = null;
            return false;
        }

        public static bool IsExceptionOfType<T1, T2>(this Exception exception) where T1 : Exception where T2 : Exception
            => exception.TryGetExceptionOfType(out T1 _) || exception.TryGetExceptionOfType(out T2 _);

        private static IEnumerable<Exception> Flatten(Exception exception)
        {
            var pending = new Stack<Exception>();
            if (exception is not null)
                pending.Push(exception);

            while (pending.Count > 0)
            {
                var current = pending.Pop();
                yield return current;

                if (current is AggregateException aggregate)
                {
                    for (var i = aggregate.InnerExceptions.Count - 1; i >= 0; i--)
                        pending.Push(aggregate.InnerExceptions[i]);
                }
                else if (current.InnerException is not null)
                {
                    pending.Push(current.InnerException);
                }
            }
        }
    }
}
