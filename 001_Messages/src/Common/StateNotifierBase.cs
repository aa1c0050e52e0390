/*
 * Holds the filtering every notifier shares: a state is forwarded only if the subclass can still
 * accept it and, when a comparer is set, it compares strictly greater than the last forwarded
 * state. Subclasses supply delivery through EnqueueInternal and EnqueueInternalAsync.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Messages.Common.Notifier;

namespace Messages.Common
{
    public abstract class StateNotifierBase<T> : IStateNotifier<T>
    {
        private readonly IComparer<T> _comparer;
        private T _lastState;
        private CancellationToken _cancellation;

        public abstract Task CompletionTask { get; }

        public abstract bool IsEmpty { get; }

        public bool IsCancellationRequested => _cancellation.IsCancellationRequested;

        public StateNotifierBase(CancellationToken cancellation, IComparer<T> comparer = null)
        {
            _comparer = comparer;
            _cancellation = cancellation;
        }

        public virtual void Dispose() {}

        protected virtual bool CanEnqueue() => true;
        protected abstract void EnqueueInternal(T state);
        protected abstract Task EnqueueInternalAsync(T state);

        public void Enqueue(T state)
        {
            // The last state starts as default(T), so with Comparer<int>.Default a first value of
            // 0 or less is dropped.
            if (!CanEnqueue() || (_comparer != null && _comparer.Compare(state, _lastState) <= 0))
            {
                return;
            }

            EnqueueInternal(state);
            _lastState = state;
        }

        public async Task EnqueueAsync(T state)
        {

            if (!CanEnqueue() || (_comparer != null && _comparer.Compare(state, _lastState) <= 0))
            {
                return;
            }

            await EnqueueInternalAsync(state).ConfigureAwait(continueOnCapturedContext: false);
            // Set only after the awaited delivery finishes: a call arriving meanwhile is compared
            // with the earlier state, and a failing delivery leaves the last state unchanged.
            _lastState = state;
        }
    }
}
