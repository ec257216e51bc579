/*
 * Runs a callback repeatedly on the thread pool, using the inherited token as its stop signal.
 * After dueTime ms the loop calls the callback with the state, waits period ms, and repeats until
 * cancelled. With autoReset false it runs once and then cancels itself, and Dispose only cancels.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;

namespace Reactor.Common.Infrastructure
{
    public sealed class Timer : CancellationTokenSource, IDisposable
    {
        public Timer(TimerCallback callback, object state, int dueTime, int period, bool autoReset = true)
        {
            // NotOnCanceled skips the loop when the first delay was cancelled, so stopping before
            // dueTime means no run at all; the callback and state travel as a tuple.
            Task.Delay(dueTime, Token).ContinueWith(
                async (t, s) =>
                {
                    var tuple = (Tuple<TimerCallback, object>)s;
                    while (true)
                    {
                        if (IsCancellationRequested)
                        {
                            break;
                        }

                        // Each callback is awaited, so runs never overlap, and the next wait
                        // begins only after it finishes. A failed run is logged and the timer
                        // keeps firing.
                        try
                        {
                            await Task.Run(() => tuple.Item1(tuple.Item2));
                        }
                        catch (Exception e)
                        {
                            Mvx.IoCProvider.Resolve<IMvxLog>().ErrorException("Timer callback failed", e);
                        }

                        if (!autoReset)
                        {
                            Dispose();
                            return;
                        }

                        // This wait does not take the token, so a stop during it is seen at the
                        // loop check afterwards, without another run.
                        await Task.Delay(period);
                    }
                }, Tuple.Create(callback, state),
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted,
                TaskScheduler.Default);
        }

        public void Dispose()
        {
            // Only requests cancellation, which the loop sees at its next check.
            Cancel();
        }
    }
}
