/*
 * Synchronous progress notifier that passes its callback, cancellation token and comparer straight
 * to the generic state notifier base.
 */
using System.Threading;
using System.Collections.Generic;
using Messages.Common.Notifier;

namespace Messages.Common.ProgressNotifier;

internal sealed class ProgressNotifier : StateNotifier<Progress>, IProgressNotifier
{
    public ProgressNotifier(System.Action<Progress> onChanged, CancellationToken cancellation, IComparer<Progress> comparer = default) : base(onChanged, cancellation, comparer)
    {
    }
}
