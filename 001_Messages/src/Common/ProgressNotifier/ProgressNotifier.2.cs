/*
 * Synchronous counterpart of the asynchronous progress notifier: binds the generic state notifier
 * to Progress and forwards the callback, cancellation token and optional comparer unchanged to its
 * base.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Messages.Common.Notifier;

namespace Messages.Common.ProgressNotifier
{
    /// <summary>
    ///     A notifier to emit <see cref="Progress" /> changes 
    /// </summary>
    internal sealed class ProgressNotifier : StateNotifier<Progress>, IProgressNotifier
    {
        public ProgressNotifier(
            Action<Progress> onChanged,
            CancellationToken cancellation,
            IComparer<Progress> comparer = null
        ) : base(onChanged, cancellation, comparer)
        {
        }
    }
}
