/*
 * Async helpers: one bounds a task's wait with a timeout, the other awaits two differently typed
 * tasks and returns their results as a tuple.
 */
using System;
using System.Threading.Tasks;

namespace Reactor.Common.Extensions
{
    public static class TaskExtension
    {
        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task,
           TimeSpan timeout)
        {
            var timeoutCancellationTokenSource = new System.Threading.CancellationTokenSource();
            // If the delay wins, the original task keeps running and TimeoutException is thrown;
            // the delay is cancelled only when the task wins.
            if (await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token)) == task)
            {
                timeoutCancellationTokenSource.Cancel();
                // Awaiting the finished task returns its result or rethrows its exception.
                return await task;
            }

            throw new TimeoutException("The operation has timed out.");
        }

        public static async Task<(T1, T2)> WhenAll<T1, T2>(Task<T1> task1, Task<T2> task2)
        {
            await Task.WhenAll(task1, task2);
            // Both tasks have completed here; if either failed, the await above has already
            // thrown.
            return (task1.Result, task2.Result);
        }
    }
}
