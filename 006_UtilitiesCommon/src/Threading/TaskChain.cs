using System;
using System.Threading;
using System.Threading.Tasks;

namespace Utilities.Common.Threading
{
    /// <summary>
    /// Runs the enqueued work items one after another, in enqueue order. A failed item does not
    /// stop the chain; after cancellation or Dispose the remaining items are skipped.
    /// </summary>
    public class TaskChain : IDisposable
    {
        private readonly object _sync = new();
        private readonly CancellationTokenSource _cancellation;
        private Task _tail = Task.CompletedTask;

        public TaskChain(CancellationToken cancellationToken)
        {
            _cancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        }

        /// <summary>
        /// Completes when every item enqueued so far has run.
        /// </summary>
        public Task Task
        {
            get
            {
                lock (_sync)
                    return _tail;
            }
        }

        /// <summary>
        /// Returns the task of this item.
        /// </summary>
        public Task Enqueue(Func<Task> work)
        {
            lock (_sync)
            {
                var token = _cancellation.Token;
                var previous = _tail;
                var current = RunAfterAsync(previous, work, token);
                _tail = current.ContinueWith(_ => { }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
                return current;
            }
        }

        private static async Task RunAfterAsync(Task previous, Func<Task> work, CancellationToken token)
        {
            await previous.ConfigureAwait(false);
            token.ThrowIfCancellationRequested();
            await work().ConfigureAwait(false);
        }

        public virtual void Dispose()
        {
            _cancellation.Cancel();
            _cancellation.Dispose();
        }
    }

    /// <summary>
    /// A task chain that holds at most <c>limit</c> pending items: EnqueueAsync waits for a free
    /// place before the item joins the chain.
    /// </summary>
    public class LimitedTaskChain : IDisposable
    {
        private readonly SemaphoreSlim _places;
        private readonly TaskChain _chain;
        private readonly CancellationToken _cancellationToken;

        public LimitedTaskChain(int limit, CancellationToken cancellationToken)
        {
            _places = new SemaphoreSlim(limit, limit);
            _chain = new TaskChain(cancellationToken);
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Completes once the item has joined the chain.
        /// </summary>
        public async Task EnqueueAsync(Func<Task> work)
        {
            await _places.WaitAsync(_cancellationToken).ConfigureAwait(false);
            _chain.Enqueue(async () =>
            {
                try
                {
                    await work().ConfigureAwait(false);
                }
                finally
                {
                    _places.Release();
                }
            });
        }

        /// <summary>
        /// Completes when every item enqueued so far has run.
        /// </summary>
        public Task WaitHandleQueueAsync() => _chain.Task;

        public void Dispose()
        {
            _chain.Dispose();
        }
    }
}
