/*
 * Disposable notifier that queues state values by sync or async calls and reports emptiness,
 * cancellation and completion.
 */
using System;
using System.Threading.Tasks;

namespace Messages.Common.Notifier
{
    public interface IStateNotifier<T> : IDisposable
    {
        Task CompletionTask { get; }

        bool IsCancellationRequested { get; }
        bool IsEmpty { get; }
        void Enqueue(T progress);
        Task EnqueueAsync(T progress);
    }
}
