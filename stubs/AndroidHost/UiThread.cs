// Stand-in for Android's main (UI) thread and its looper: one thread runs the posted work in order, and
// app code awaiting on it comes back to it, as on the phone.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.AndroidHost
{
    /// <summary>
    /// A thread with a synchronization context that runs posted callbacks one at a time; an
    /// exception escaping a callback (such as from an async void method) is printed, not fatal.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _work.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Run(() => d(state)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Runs the action on the UI thread (at once when already on it); completes when it has run.
        /// </summary>
        public Task Run(Action action)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action work = () =>
            {
                try
                {
                    action();
                    done.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    done.TrySetException(ex);
                }
            };
            if (Thread.CurrentThread == _thread)
            {
                work();
            }
            else
            {
                _work.Add(work);
            }

            return done.Task;
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _work.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error on the UI thread: " + ex);
                }
            }
        }
    }
}
