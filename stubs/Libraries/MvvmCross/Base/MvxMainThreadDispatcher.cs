// Stand-in for MvvmCross (not served here): main-thread dispatcher of a console host.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Runs each action directly on the calling thread (a console host has no UI thread). Creating
    /// it sets <c>MvxSingleton&lt;IMvxMainThreadDispatcher&gt;.Instance</c>.
    /// </summary>
    public class MvxMainThreadDispatcher : MvxSingleton<IMvxMainThreadDispatcher>, IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            try
            {
                action();
            }
            catch (Exception ex) when (maskExceptions)
            {
                Console.Error.WriteLine("Main thread action failed: " + ex);
            }

            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            RequestMainThreadAction(action, maskExceptions);
            return Task.CompletedTask;
        }
    }
}
