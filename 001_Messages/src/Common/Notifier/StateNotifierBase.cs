/*
 * Filters states before handing them to a subclass: Enqueue and EnqueueAsync skip everything while
 * CanEnqueue is false, and when a comparer is set they forward a state only if it compares greater
 * than the last forwarded one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Messages.Common.Notifier
{
    public abstract class StateNotifierBase<T> : IStateNotifier<T>
    {
        private readonly IComparer<T> _comparer;
        private T _lastState;
        private readonly CancellationToken _cancellation;

        protected StateNotifierBase(CancellationToken cancellation, IComparer<T> comparer = null)
        {
            _comparer = comparer;
            _cancellation = cancellation;
        }

        public abstract Task CompletionTask { get; }

        public abstract bool IsEmpty { get; }

        public bool IsCancellationRequested => _cancellation.IsCancellationRequested;

        protected abstract void EnqueueInternal(T state);

        protected abstract Task EnqueueInternalAsync(T state);

        public virtual void Dispose()
        {
        }

        protected virtual bool CanEnqueue() => true;

        public void Enqueue(T state)
        {
            if (!CanEnqueue())
            {
                return;
            }

            // The last state starts as default(T); with an int comparer, the sequence 0, 3, 2, 5
            // forwards only 3 and 5, since 0 is not greater than the initial 0 and 2 is below 3.
            if (_comparer == null || _comparer.Compare(state, _lastState) > 0)
            {
                EnqueueInternal(state);
                _lastState = state;
            }
        }

        public async Task EnqueueAsync(T state)
        {
            if (!CanEnqueue())
            {
                return;
            }

            if (_comparer == null || _comparer.Compare(state, _lastState) > 0)
            {
                await EnqueueInternalAsync(state);
                _lastState = state;
            }

        }
    }
}
