/*
 * Binds the queued, task-returning state notifier to Progress values and exposes it as an
 * IProgressNotifier; all behaviour comes from AsyncStateNotifier.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Messages.Common
{
    internal sealed class AsyncProgressNotifier : AsyncStateNotifier<Progress>, IProgressNotifier
    {
        public AsyncProgressNotifier(System.Func<Progress, Task> onChanged, int queueLimit = -1, CancellationToken cancellation = default, IComparer<Progress> comparer = null)
            : base(onChanged, queueLimit, cancellation, comparer) { }
    }
}
