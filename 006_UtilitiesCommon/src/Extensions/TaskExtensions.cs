using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable ForCanBeConvertedToForeach

namespace Utilities.Common.Extensions
{
    // ReSharper disable once InconsistentNaming
    public static class TaskExtensions
    {
        /// <summary>
        /// Exceptions or cancellation from source propagate unchanged and next is not called.
        /// </summary>
        public static async Task<T> WhenResult<TSource, T>(this Task<TSource> source, Func<TSource, T> next)
        {
            var sourceResult = await source;
            return next(sourceResult);
        }

        public static async Task<T> WhenResult<TSource, T>(this Task<TSource> source, Func<TSource, Task<T>> next)
        {
            var sourceResult = await source;
            return await next(sourceResult);
        }

        public static async Task<T> WhenResult<TSource, T>(this Task<TSource> source, Func<TSource, CancellationToken, Task<T>> next, CancellationToken cancellationToken)
        {
            var sourceResult = await source;
            return await next(sourceResult, cancellationToken);
        }

        /// <summary>
        /// Returns at once; the scheduling loop runs on the thread pool and the returned task
        /// reports its outcome. At most maxParallels generator tasks run together; zero starts
        /// nothing and completes successfully, while a negative value faults the task through the
        /// List capacity check.
        /// </summary>
        public static Task RunAsQueue<T>(this IEnumerable<T> items, Func<T, CancellationToken, Task> taskGenerator, CancellationToken cancellationToken, int maxParallels)
        {
            var triggerTask = new TaskCompletionSource();
            // The token given to Task.Run can cancel the run before the body starts; the
            // ContinueWith below exists because the body would then never complete triggerTask.
            Task.Run(async () =>
            {
                try
                {
                    var tasksPool = new List<Task>(maxParallels);
                    var enumerator = items.GetEnumerator();
                    // ReSharper disable once ConvertToUsingDeclaration
                    using (enumerator)
                    {
                        // ReSharper disable once LoopVariableIsNeverChangedInsideLoop
                        while (!cancellationToken.IsCancellationRequested)
                        {
                            // Faulted tasks are never removed below, so each one keeps its slot
                            // for the rest of the run.
                            var maximumTasksAdditionLimit = maxParallels - tasksPool.Count;
                            var additionalItemAvailable = false;
                            // ReSharper disable once ForCanBeConvertedToForeach
                            for (var i = 0; i < maximumTasksAdditionLimit && !cancellationToken.IsCancellationRequested && enumerator.MoveNext(); i++)
                            {
                                tasksPool.Add(taskGenerator(enumerator.Current, cancellationToken));
                                additionalItemAvailable = true;
                            }

                            // Stopping when nothing was added also covers a full pool, which after
                            // the removal below means a completed faulted task holds a slot; the
                            // remaining tasks are then awaited and the fault surfaces from
                            // WhenAll.
                            if (!additionalItemAvailable || cancellationToken.IsCancellationRequested)
                                break;

                            // Never empty here: this point is reached only after at least one task
                            // was just added.
                            await Task.WhenAny(tasksPool);
                            // IsCompleted already includes canceled tasks, so canceled and
                            // successful tasks are dropped while faulted ones stay for the final
                            // WhenAll.
                            tasksPool.RemoveAll(task => (task.IsCompleted || task.IsCanceled) && !task.IsFaulted);
                        }
                    }

                    // Also reached after a cancellation break, so in-flight tasks finish first; if
                    // none of them throws, the returned task still succeeds.
                    await Task.WhenAll(tasksPool);
                    triggerTask.SetResult();
                }
                catch (Exception e)
                {
                    // Exceptions that IsCanceledException accepts cancel the returned task; any
                    // other exception faults it.
                    if (e.IsCanceledException())
                    {
                        triggerTask.SetCanceled();
                        return;
                    }

                    triggerTask.SetException(e);
                }
            }, cancellationToken).ContinueWith(t =>
            {
                // t is canceled only when the token fired before the body started, since the body
                // catches every exception.
                if (t.IsCanceled)
                    triggerTask.TrySetCanceled();
            }, TaskScheduler.Default);

            return triggerTask.Task;
        }

        /// <summary>
        /// Throttles with a semaphore rather than batching: a new item starts as soon as any
        /// running one finishes.
        /// </summary>
        public static async Task WhenAll<T>(this IEnumerable<T> items, Func<T, CancellationToken, Task> taskGenerator, int throttleCount, CancellationToken cancellationToken = default)
        {
            if (throttleCount < 1)
                throw new ArgumentException("throttleCount must be more or equal than 1", nameof(throttleCount));

            var tasksPool = new List<Task>(throttleCount);
            using var throttler = new SemaphoreSlim(throttleCount);
            // The pool is scanned for completed tasks only once it holds more than this many.
            // Example: throttleCount 500 gives a scan whenever the pool exceeds 100; throttleCount
            // 5 scans above 5.
            var poolLimit = Math.Min(throttleCount, 100);
            foreach (var item in items)
            {
                // On a fault, the tasks still running are left unawaited and no further items are
                // started.
                if (!TryFLushTasksPool(tasksPool, poolLimit))
                {
                    // fail fast: if any is failed, we do not have anything else to wait for as the faulted ones are not removed from the pool
                    await Task.WhenAll(tasksPool.Where(x => x.IsFaulted));
                }

                // Acquired before the generator is called, so at most throttleCount generated
                // tasks are unfinished at once; cancellation throws here and leaves already
                // started tasks unawaited.
                await throttler.WaitAsync(cancellationToken);
                var asyncTask = taskGenerator(item, cancellationToken)
                    .ContinueWith(t =>
                    {
                        // Released whatever the outcome; returning t and unwrapping gives the pool
                        // a task carrying the generator task's own result, fault or cancellation.
                        throttler.Release();
                        return t;
                    }, cancellationToken, TaskContinuationOptions.None, TaskScheduler.Default)
                    .Unwrap();
                tasksPool.Add(asyncTask);
            }

            // Faults take precedence over cancellations in the exception this await throws.
            await Task.WhenAll(tasksPool);
        }

        /// <summary>
        /// Keeps every task, with no pool cleanup, because each result is returned; results come
        /// back in input order.
        /// </summary>
        public static async Task<IReadOnlyCollection<TResult>> SelectWhenAll<T, TResult>(this IEnumerable<T> items, Func<T, CancellationToken, Task<TResult>> taskGenerator, int throttleCount, CancellationToken cancellationToken = default)
        {
            if (throttleCount < 1)
                throw new ArgumentException("throttleCount must be more or equal than 1", nameof(throttleCount));

            var tasksPool = new List<Task<TResult>>(throttleCount);
            using var throttler = new SemaphoreSlim(throttleCount);
            foreach (var item in items)
            {
                await throttler.WaitAsync(cancellationToken);
                var asyncTask = taskGenerator(item, cancellationToken)
                    .ContinueWith(t =>
                    {
                        throttler.Release();
                        return t;
                    }, cancellationToken, TaskContinuationOptions.None, TaskScheduler.Default)
                    .Unwrap();
                tasksPool.Add(asyncTask);
            }

            await Task.WhenAll(tasksPool);
            // Result cannot block or throw here: WhenAll above returned only because every task
            // succeeded.
            return tasksPool.Select(t => t.Result).ToArray();
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="action">The task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task StartNew(this TaskFactory taskFactory, Action action, TaskScheduler taskScheduler)
        {
            return taskFactory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, taskScheduler);
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="action">The task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        /// <param name="cancellationToken"> A CancellationToken to cancel a running task</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task StartNew(this TaskFactory taskFactory, Action action, TaskScheduler taskScheduler, CancellationToken cancellationToken)
        {
            return taskFactory.StartNew(action, cancellationToken, TaskCreationOptions.None, taskScheduler);
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="function">The function/task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        /// <param name="cancellationToken"> A CancellationToken to cancel a running task</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task<TResult> StartNew<TResult>(this TaskFactory taskFactory, Func<TResult> function, TaskScheduler taskScheduler, CancellationToken cancellationToken)
        {
            return taskFactory.StartNew(function, cancellationToken, TaskCreationOptions.None, taskScheduler);
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="function">The function/task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task<TResult> StartNew<TResult>(this TaskFactory taskFactory, Func<TResult> function, TaskScheduler taskScheduler)
        {
            return taskFactory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, taskScheduler);
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="function">The function/task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task StartNew(this TaskFactory taskFactory, Func<Task> function, TaskScheduler taskScheduler)
        {
            // Unwrap makes the returned task follow the inner task; without it the task would
            // complete as soon as function returned its Task.
            return taskFactory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, taskScheduler).Unwrap();
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="function">The function/task to run on a new thread</param>
        /// <param name="cancellationToken"> A CancellationToken to cancel a running task</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task StartNew(this TaskFactory taskFactory, Func<Task> function, CancellationToken cancellationToken, TaskScheduler taskScheduler)
        {
            return taskFactory.StartNew(function, cancellationToken, TaskCreationOptions.None, taskScheduler).Unwrap();
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="function">The function/task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        /// <param name="cancellationToken"> A CancellationToken to cancel a running task</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task<TResult> StartNew<TResult>(this TaskFactory taskFactory, Func<Task<TResult>> function, TaskScheduler taskScheduler, CancellationToken cancellationToken)
        {
            return taskFactory.StartNew(function, cancellationToken, TaskCreationOptions.None, taskScheduler).Unwrap();
        }

        /// <summary>
        /// Runs a task on a new thread based on the supplied task factory
        /// </summary>
        /// <param name="taskFactory">The task factory that creates the new thread</param>
        /// <param name="function">The function/task to run on a new thread</param>
        /// <param name="taskScheduler">Task scheduler who will run the thread</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task<TResult> StartNew<TResult>(this TaskFactory taskFactory, Func<Task<TResult>> function, TaskScheduler taskScheduler)
        {
            return taskFactory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, taskScheduler).Unwrap();
        }

        /// <summary>
        /// Check a Task is done
        /// </summary>
        /// <param name="task">Task to check</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsDone(this Task task)
        {
            // IsCompleted alone is also true for canceled and faulted tasks, so this equals
            // IsCompleted.
            return task.IsCanceled || task.IsFaulted || task.IsCompleted;
        }

        /// <summary>
        /// A null semaphore runs the action unguarded. WaitAsync sits outside the try so Release
        /// runs only after a successful acquire; if the wait is canceled the action never runs.
        /// </summary>
        public static async Task ExecuteSyncBlock(this SemaphoreSlim semaphore, Action action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    action();
                }
                finally
                {
                    semaphore.Release();
                }
            }
            else
            {
                action();
            }
        }

        public static async Task ExecuteSyncBlock(this SemaphoreSlim semaphore, Action<CancellationToken> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    action(cancellationToken);
                }
                finally
                {
                    semaphore.Release();
                }
            }
            else
            {
                action(cancellationToken);
            }
        }

        public static async Task ExecuteSyncBlock(this SemaphoreSlim semaphore, Func<Task> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    await action();
                }
                finally
                {
                    semaphore.Release();
                }
            }
            else
            {
                await action();
            }
        }

        public static async Task ExecuteSyncBlock(this SemaphoreSlim semaphore, Func<CancellationToken, Task> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    await action(cancellationToken);
                }
                finally
                {
                    semaphore.Release();
                }
            }
            else
            {
                await action(cancellationToken);
            }
        }

        /// <summary>
        /// The value is computed while the semaphore is held; Release in finally runs before the
        /// caller receives it.
        /// </summary>
        public static async Task<T> ExecuteSyncBlock<T>(this SemaphoreSlim semaphore, Func<T> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    return action();
                }
                finally
                {
                    semaphore.Release();
                }
            }

            return action();
        }

        public static async Task<T> ExecuteSyncBlock<T>(this SemaphoreSlim semaphore, Func<CancellationToken, T> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    return action(cancellationToken);
                }
                finally
                {
                    semaphore.Release();
                }
            }

            return action(cancellationToken);
        }

        public static async Task<T> ExecuteSyncBlock<T>(this SemaphoreSlim semaphore, Func<Task<T>> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    return await action();
                }
                finally
                {
                    semaphore.Release();
                }
            }

            return await action();
        }

        public static async Task<T> ExecuteSyncBlock<T>(this SemaphoreSlim semaphore, Func<CancellationToken, Task<T>> action, CancellationToken cancellationToken = default)
        {
            if (semaphore != null)
            {
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    return await action(cancellationToken);
                }
                finally
                {
                    semaphore.Release();
                }
            }

            return await action(cancellationToken);
        }

        /// <summary>
        /// Returns false at the first completed faulted task found; completed tasks before it are
        /// already removed. Canceled tasks count as completed and are removed.
        /// </summary>
        private static bool TryFLushTasksPool(List<Task> tasksPool, int poolLimit)
        {
            if (tasksPool.Count > poolLimit)
            {
                // lets cleanup the pool
                // note: no real need for Linq's Where here as a really large number of temporary objects will be involved which will go to GC under the heavy pressure
                for (var taskIndex = 0; taskIndex < tasksPool.Count; taskIndex++)
                {
                    // if found, remove the completed task
                    while (taskIndex < tasksPool.Count && tasksPool[taskIndex].IsCompleted)
                    {
                        // fail fast: if any is failed, we do not need to cover the whole pool
                        if (tasksPool[taskIndex].IsFaulted)
                            return false;

                        // RemoveAt shifts the next task into taskIndex, which is why the while
                        // loop rechecks the same index.
                        tasksPool.RemoveAt(taskIndex);
                    }
                }
            }

            return true;
        }
    }
}
