/*
 * Hands each accepted state to an async callback by queuing it on a task chain. A positive queue
 * limit selects a bounded LimitedTaskChain, any other value an unbounded TaskChain; with a null
 * callback no chain is built and CanEnqueue rejects every state. CompletionTask exposes the active
 * chain's pending work, or a finished task when there is no chain.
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

        public AsyncStateNotifier(
            Func<T, Task> onChanged,
            int queueLimit = -1,
            CancellationToken cancellation = default,
            IComparer<T> comparer = null
        ) : base(cancellation, comparer)
        {
            _onChanged = onChanged;
            _queueLimit = queueLimit;

            if (onChanged != null)
            {
                if (queueLimit > 0)
                {
                    _notifyLimitedChain = new LimitedTaskChain(queueLimit, cancellation);
                }
                else
                {
                    _notifyChain = new TaskChain(cancellation);
                }
            }
        }

        public sealed override Task CompletionTask => (_queueLimit > 0 ? _notifyLimitedChain?.WaitHandleQueueAsync() : _notifyChain?.Task) ?? Task.CompletedTask;
        public sealed override bool IsEmpty => _onChanged == null;

        protected sealed override bool CanEnqueue()
        {
            return _onChanged != null;
        }

        protected sealed override void EnqueueInternal(T state)
        {
            if (_queueLimit > 0)
            {
                // The returned task is discarded, so the synchronous path does not wait on the
                // bounded queue; EnqueueInternalAsync returns that task instead.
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

            _notifyChain.Enqueue(() => _onChanged(state));
            return Task.CompletedTask;
        }

        public sealed override void Dispose()
        {
            // Clearing the callback first makes IsEmpty true and CanEnqueue reject any later
            // state.
            _onChanged = null;
            _notifyChain?.Dispose();
            _notifyLimitedChain?.Dispose();
        }
    }
}
