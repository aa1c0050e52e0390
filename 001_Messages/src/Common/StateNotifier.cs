/*
 * Delivers each accepted state by calling a synchronous callback directly on the caller's thread,
 * so nothing is ever pending and CompletionTask is always already complete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Messages.Common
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

        public sealed override void Dispose() => _onChanged = null;

        protected sealed override bool CanEnqueue() => _onChanged != null;

        /// <summary>
        /// No null check is needed here: the base class calls this only after CanEnqueue has
        /// confirmed the callback is set.
        /// </summary>
        protected sealed override void EnqueueInternal(T state) => _onChanged(state);

        protected sealed override Task EnqueueInternalAsync(T state)
        {
            _onChanged?.Invoke(state);
            return Task.CompletedTask;
        }
    }
}
