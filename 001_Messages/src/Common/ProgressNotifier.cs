/*
 * Binds the synchronous, inline state notifier to Progress values so it can be returned as an
 * IProgressNotifier.
 */
using System.Collections.Generic;
using System.Threading;

namespace Messages.Common
{
    internal sealed class ProgressNotifier : StateNotifier<Progress>, IProgressNotifier
    {
        public ProgressNotifier(System.Action<Progress> onChanged, CancellationToken cancellation, IComparer<Progress> comparer = null)
            : base(onChanged, cancellation, comparer) { }
    }
}
