/*
 * Creates synchronous or queued state notifiers and, when no comparer is passed, derives one from
 * the interfaces T implements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;
using Messages.Common.Notifier;

namespace Messages.Common
{
    public static class StateNotifierFactory<T>
    {
        public static IStateNotifier<T> Create(Action<T> onChanged, CancellationToken cancellation = default, IComparer<T> comparer = null) =>
            new StateNotifier<T>(onChanged, cancellation, comparer ?? TryGetDefaultComparer());

        public static IStateNotifier<T> Create(Func<T, Task> onChanged, CancellationToken cancellation = default, int queueLimit = -1, IComparer<T> comparer = null) =>
            new AsyncStateNotifier<T>(onChanged, queueLimit, cancellation, comparer ?? TryGetDefaultComparer());

        private static IComparer<T> TryGetDefaultComparer()
        {
            var type = typeof(T);
            // Orderable types get Comparer<T>.Default, so only rising states pass: for int, 5
            // arriving after 7 is dropped.
            if (typeof(IComparable<T>).IsAssignableFrom(type) ||
               (typeof(IComparable).IsAssignableFrom(type) && !type.IsValueType))
            {
                return Comparer<T>.Default;
            }

            if (typeof(IEqualityComparer<T>).IsAssignableFrom(type) ||
               (typeof(IEqualityComparer).IsAssignableFrom(type) && !type.IsValueType))
            {
                // Equality-only types get a comparer that returns 0 for equal values and 1
                // otherwise, so only an exact repeat of the last state is dropped.
                return new AnonymousComparer<T>((x, y) => EqualityComparer<T>.Default.Equals(x, y) ? 0 : 1);
            }

            // Null means the base class forwards every state without filtering.
            return null;
        }
    }
}
