/*
 * Delivers accepted states to an asynchronous callback by enqueuing each call on one of two task
 * chains: a LimitedTaskChain when queueLimit is positive, otherwise a TaskChain, both bound to the
 * constructor's cancellation token. With a null callback no chain is created, and because
 * CanEnqueue is then false, the base class never reaches the enqueue methods. Dispose drops the
 * callback, which also closes enqueuing, and disposes whichever chain exists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common.Threading;

namespace Messages.Common.Notifier
{
    public class AsyncStateNotifier<T> : StateNotifierBase<T>
    {
        private readonly int _queueLimit;
        private Func<T, Task> _onChanged;
        private readonly TaskChain _notifyChain;
        private readonly LimitedTaskChain _notifyLimitedChain;

        public AsyncStateNotifier(Func<T, Task> onChanged, int queueLimit = -1, CancellationToken cancellation = default, IComparer<T> comparer = null)
            : base(cancellation, comparer)
        {
            _onChanged = onChanged;
            _queueLimit = queueLimit;
            if (onChanged == null)
            {
                return;
            }

            if (queueLimit > 0)
            {
                _notifyLimitedChain = new LimitedTaskChain(queueLimit, cancellation);
            }
            else
            {
                _notifyChain = new TaskChain(cancellation);
            }
        }

        /// <summary>
        /// Reads the chain picked by the limit; with a null callback neither chain exists and
        /// this is a completed task.
        /// </summary>
        public sealed override Task CompletionTask => (_queueLimit > 0 ? _notifyLimitedChain?.WaitHandleQueueAsync() : _notifyChain?.Task) ?? Task.CompletedTask;

        public sealed override bool IsEmpty => _onChanged == null;

        protected sealed override bool CanEnqueue() => _onChanged != null;

        protected sealed override void EnqueueInternal(T state)
        {
            if (_queueLimit > 0)
            {
                // The task returned by the limited chain is discarded here; only the EnqueueAsync
                // path hands it back to the caller.
                _notifyLimitedChain.EnqueueAsync(() => _onChanged(state));
            }
            else
            {
                _notifyChain.Enqueue(() => _onChanged(state));
            }
        }

        protected sealed override Task EnqueueInternalAsync(T state)
        {
            if (_queueLimit > 0)
            {
                return _notifyLimitedChain.EnqueueAsync(() => _onChanged(state));
            }
            // On the unlimited chain the returned task is already complete, so awaiting it does
            // not wait for the callback to run.
            _notifyChain.Enqueue(() => _onChanged(state));
            return Task.CompletedTask;
        }

        public sealed override void Dispose()
        {
            _onChanged = null;
            _notifyChain?.Dispose();
            _notifyLimitedChain?.Dispose();
        }
    }
}
