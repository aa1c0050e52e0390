/*
 * Specializes the generic asynchronous state notifier for Progress values; it adds no behaviour
 * and passes the task-returning callback, queue limit, cancellation token and optional comparer
 * straight to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Messages.Common.Notifier;

namespace Messages.Common.ProgressNotifier
{
    /// <summary>
    ///     A asynchronous notifier to emit <see cref="Progress" /> changes 
    /// </summary>
    internal sealed class AsyncProgressNotifier : AsyncStateNotifier<Progress>, IProgressNotifier
    {
        public AsyncProgressNotifier(
            Func<Progress, Task> onChanged,
            int queueLimit = -1,
            CancellationToken cancellation = default,
            IComparer<Progress> comparer = null
        ) : base(onChanged, queueLimit, cancellation, comparer)
        {
        }
    }
}
