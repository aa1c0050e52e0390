/*
 * Delivers state changes to an asynchronous callback by handing each accepted state to a task
 * chain instead of running the callback inline. The constructor picks the chain once: a
 * LimitedTaskChain when queueLimit is positive, otherwise a plain TaskChain, and no chain at all
 * when the callback is null. CompletionTask and both enqueue paths branch on the same queueLimit
 * test, so they must stay consistent with that choice.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common.Threading;

namespace Messages.Common
{
    public class AsyncStateNotifier<T> : StateNotifierBase<T>
    {
        private readonly int _queueLimit;
        private Func<T, Task> _onChanged;
        private TaskChain _notifyChain;
        private LimitedTaskChain _notifyLimitedChain;

        public AsyncStateNotifier(Func<T, Task> onChanged, int queueLimit = -1, CancellationToken cancellation = default, IComparer<T> comparer = null)
            : base(cancellation, comparer)
        {
            _onChanged = onChanged;
            _queueLimit = queueLimit;
            // With a null callback no chain exists, but CanEnqueue then returns false, so the
            // enqueue methods never reach the null chain fields.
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

        public sealed override Task CompletionTask
        {
            get => (_queueLimit > 0 ? _notifyLimitedChain?.WaitHandleQueueAsync() : _notifyChain?.Task) ?? Task.CompletedTask;
        }

        public sealed override bool IsEmpty
        {
            get => _onChanged == null;
        }

        protected sealed override bool CanEnqueue() => _onChanged != null;
        protected sealed override void EnqueueInternal(T state)
        {
            if (_queueLimit > 0)
            {
                // The task returned by the limited chain is dropped here; only
                // EnqueueInternalAsync hands it back to be awaited.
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
            // The plain chain gives nothing back to await, so EnqueueAsync records the state as
            // delivered once it is queued, without waiting for the callback.
            _notifyChain.Enqueue(() => _onChanged(state));
            return Task.CompletedTask;
        }

        public sealed override void Dispose()
        {
            // Clearing the callback first makes CanEnqueue reject later Enqueue calls and IsEmpty
            // report true before the chains are disposed.
            _onChanged = null;
            _notifyChain?.Dispose();
            _notifyLimitedChain?.Dispose();
        }
    }
}
