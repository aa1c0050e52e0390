/*
 * Delivers accepted states by calling the callback synchronously inside Enqueue or EnqueueAsync,
 * so CompletionTask is always complete. Dispose clears the callback, after which CanEnqueue stops
 * the base class from forwarding anything.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Messages.Common.Notifier
{
    public class StateNotifier<T> : StateNotifierBase<T>
    {
        private Action<T> _onChanged;

        public StateNotifier(Action<T> onChanged, CancellationToken cancellation, IComparer<T> comparer = null)
            : base(cancellation, comparer)
        {
            _onChanged = onChanged;
        }

        public sealed override Task CompletionTask => Task.CompletedTask;

        public sealed override bool IsEmpty => _onChanged == null;

        public sealed override void Dispose()
        {
            _onChanged = null;
        }

        protected sealed override bool CanEnqueue() => _onChanged != null;

        protected sealed override void EnqueueInternal(T state)
        {
            // There is no null check here because the base class calls this only after CanEnqueue
            // has confirmed a callback.
            _onChanged(state);
        }

        protected sealed override Task EnqueueInternalAsync(T state)
        {
            _onChanged?.Invoke(state);
            return Task.CompletedTask;
        }
    }
}
