/*
 * Builds synchronous or asynchronous Progress notifiers that share one comparer. The overload is
 * chosen by whether the callback is an Action or a Task-returning Func.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Common.ProgressNotifier
{
    /// <summary>
    ///     Creates a new instance of <see cref="IProgressNotifier" />
    /// </summary>
    public static class ProgressNotifierFactory
    {
        /// <summary>
        /// Orders two progress reports by Value only when Stage and SubStage match under
        /// OrdinalEquals with ignoreCase set; otherwise it returns 1. For example, two reports in
        /// the same stage with values 30 and 50 compare negative, while reports from different
        /// stages give 1 in either argument order.
        /// </summary>
        private static readonly AnonymousComparer<Progress> _progressComparer = new AnonymousComparer<Progress>(
            (x, y) => x.Stage.OrdinalEquals(y.Stage, ignoreCase: true) && x.SubStage.OrdinalEquals(y.SubStage, ignoreCase: true)
                ? x.Value.CompareTo(y.Value)
                : 1
         );

        /// <summary>
        ///     Create a synchronous notifier
        /// </summary>
        public static IProgressNotifier Create(
            Action<Progress> onProgress,
            CancellationToken cancellation = default
        ) => new ProgressNotifier(
            onProgress,
            cancellation,
            _progressComparer
        );

        /// <summary>
        ///     Create a asynchronous notifier
        /// </summary>
        public static IProgressNotifier Create(
            Func<Progress, Task> onProgress,
            CancellationToken cancellation = default,
            int queueLimit = -1
        ) => new AsyncProgressNotifier(
            onProgress,
            queueLimit,
            cancellation,
            _progressComparer
        );
    }
}
