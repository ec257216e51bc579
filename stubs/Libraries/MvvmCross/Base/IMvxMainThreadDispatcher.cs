// Stand-in for MvvmCross (not served here): running an action on the main thread.
using System;

namespace MvvmCross.Base
{
    /// <summary>Runs actions on the main (UI) thread.</summary>
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }
}
