/*
 * Builds synchronous or asynchronous progress notifiers, and both kinds share one comparer for
 * ordering progress within a stage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Common.ProgressNotifier;

public static class ProgressNotifierFactory
{
    /// <summary>
    /// Progress with the same stage and substage compares by Value, so 30 against 50 gives a
    /// negative result. Any pair from different stages returns 1, so there is no ordering across
    /// stages.
    /// </summary>
    private static readonly AnonymousComparer<Progress> _progressComparer = new AnonymousComparer<Progress>((x, y) =>
    {
        if (x.Stage.OrdinalEquals(y.Stage, true) && x.SubStage.OrdinalEquals(y.SubStage, true))
        {
            return x.Value.CompareTo(y.Value);
        }

        return 1;
    });
    
    public static IProgressNotifier Create(Action<Progress> onProgress, CancellationToken cancellation = default)
    {
        return new ProgressNotifier(onProgress, cancellation, _progressComparer);
    }
    
    public static IProgressNotifier Create(Func<Progress, Task> onProgress, CancellationToken cancellation = default, int queueLimit = -1)
    {
        return new AsyncProgressNotifier(onProgress, queueLimit, cancellation, _progressComparer);
    }
}
