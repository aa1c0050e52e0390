/*
 * The base class filters states before passing them to a subclass: a state passes only when
 * CanEnqueue allows it and, if a comparer was given, it compares strictly greater than the last
 * state passed on. Equal or lower states are dropped without notice. StateNotifier is the
 * synchronous variant that calls an Action directly, so its completion task is already finished.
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
        /// <summary>
        /// Starts as default(T), so with a comparer the first state must compare above that default
        /// to be accepted.
        /// </summary>
        private T _lastState;
        private readonly CancellationToken _cancellation;

        public abstract Task CompletionTask { get; }
        public abstract bool IsEmpty { get; }

        protected abstract void EnqueueInternal(T state);
        protected abstract Task EnqueueInternalAsync(T state);

        protected StateNotifierBase(CancellationToken cancellation, IComparer<T> comparer = null)
        {
            _comparer = comparer;
            _cancellation = cancellation;
        }

        public bool IsCancellationRequested => _cancellation.IsCancellationRequested;

        public virtual void Dispose()
        {
            //NOTICE: nothing to dispose
        }

        protected virtual bool CanEnqueue()
        {
            return true;
        }

        public void Enqueue(T state)
        {
            if (!CanEnqueue() || _comparer is not null && _comparer.Compare(state, _lastState) <= 0)
            {
                //NOTICE: ignore state when state can't be enqueued or lower than last state
                return;
            }

            EnqueueInternal(state);
            // Recorded only after EnqueueInternal returns; if the callback throws, the state is
            // not remembered and an equal state can pass later.
            _lastState = state;
        }

        public async Task EnqueueAsync(T state)
        {
            if (!CanEnqueue() || _comparer is not null && _comparer.Compare(state, _lastState) <= 0)
            {
                //NOTICE: ignore state when state can't be enqueued or lower than last state
                return;
            }

            await EnqueueInternalAsync(state);
            _lastState = state;
        }
    }

    public class StateNotifier<T> : StateNotifierBase<T>
    {
        private Action<T> _onChanged;

        public StateNotifier(Action<T> onChanged, CancellationToken cancellation, IComparer<T> comparer = null) : base(cancellation, comparer)
        {
            _onChanged = onChanged;
        }

        public sealed override Task CompletionTask => Task.CompletedTask;
        /// <summary>
        /// Becomes true once Dispose clears the callback.
        /// </summary>
        public sealed override bool IsEmpty => _onChanged == null;

        public sealed override void Dispose()
        {
            _onChanged = null;
        }

        protected sealed override bool CanEnqueue()
        {
            return _onChanged != null;
        }
        protected sealed override void EnqueueInternal(T state)
        {
            // Called without a null check because CanEnqueue has just confirmed the callback is
            // set.
            _onChanged(state);
        }

        protected sealed override Task EnqueueInternalAsync(T state)
        {
            _onChanged?.Invoke(state);
            return Task.CompletedTask;
        }
    }
}
