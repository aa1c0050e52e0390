/*
 * Gives progress values the asynchronous notifier behaviour of its base class, passing the async
 * callback, queue limit, cancellation token and comparer through unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Messages.Common.Notifier;

namespace Messages.Common.ProgressNotifier;

internal sealed class AsyncProgressNotifier : AsyncStateNotifier<Progress>, IProgressNotifier
{
    public AsyncProgressNotifier(Func<Progress, Task> onChanged, int queueLimit = -1, CancellationToken cancellation = default, IComparer<Progress> comparer = default) : base(onChanged, queueLimit, cancellation, comparer)
    {
    }
}
