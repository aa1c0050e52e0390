/*
 * Builds progress notifiers, synchronous or queued, that share one comparer so repeated or
 * backward progress within the same stage is filtered out.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Common
{
    public static class ProgressNotifierFactory
    {
        /// <summary>
        /// Same stage and sub-stage (ordinal, ignoring case) compare by Value; any other pairing
        /// returns 1 and always passes. Example: last (Scan, 40), new (scan, 30) gives a negative
        /// result, so the new one is dropped.
        /// </summary>
        private static readonly AnonymousComparer<Progress> _progressComparer =
            new AnonymousComparer<Progress>((x,y) => x.Stage.OrdinalEquals(y.Stage, ignoreCase: true)
                                                  && x.SubStage.OrdinalEquals(y.SubStage, ignoreCase: true)
                                                        ? x.Value.CompareTo(y.Value)
                                                        : 1);

        public static IProgressNotifier Create(Action<Progress> onProgress, CancellationToken cancellation = default) =>
            new ProgressNotifier(onProgress, cancellation, _progressComparer);

        public static IProgressNotifier Create(Func<Progress, Task> onProgress, CancellationToken cancellation = default, int queueLimit = -1) =>
            new AsyncProgressNotifier(onProgress, queueLimit, cancellation, _progressComparer);
    }
}
