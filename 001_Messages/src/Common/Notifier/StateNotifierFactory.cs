/*
 * Creates a synchronous or an asynchronous notifier and, when the caller gives no comparer,
 * derives one from T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;

namespace Messages.Common.Notifier
{
    public static class StateNotifierFactory<T>
    {
        public static IStateNotifier<T> Create(Action<T> onChanged, CancellationToken cancellation = default,
            IComparer<T> comparer = null)
        {
            return new StateNotifier<T>(onChanged, cancellation, comparer ?? TryGetDefaultComparer());
        }

        public static IStateNotifier<T> Create(Func<T, Task> onChanged,
            CancellationToken cancellation = default, int queueLimit = -1, IComparer<T> comparer = null)
        {
            return new AsyncStateNotifier<T>(onChanged, queueLimit, cancellation, comparer ?? TryGetDefaultComparer());
        }

        private static IComparer<T> TryGetDefaultComparer()
        {
            var tType = typeof(T);
            // Types comparable to themselves, or reference types with the non-generic IComparable,
            // get Comparer<T>.Default, so only greater states pass; an int, for example, notifies
            // only on increases.
            if (typeof(IComparable<T>).IsAssignableFrom(tType) || (typeof(IComparable).IsAssignableFrom(tType) && !tType.IsValueType))
            {
                return Comparer<T>.Default;
            }

            if (typeof(IEqualityComparer<T>).IsAssignableFrom(tType) || (typeof(IEqualityComparer).IsAssignableFrom(tType) && !tType.IsValueType))
            {
                // This comparer returns 1 for any unequal pair, so each state that differs from
                // the last passes; with null returned below, every state passes.
                return new AnonymousComparer<T>((x, y) => EqualityComparer<T>.Default.Equals(x, y) ? 0 : 1);
            }

            return null;
        }
    }
}
