// Stand-in for MvvmCross (not served here): running an action on the main thread, awaitable.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>Runs actions on the main (UI) thread and reports completion.</summary>
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }
}
