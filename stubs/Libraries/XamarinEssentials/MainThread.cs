// Stand-in for Xamarin.Essentials (throws on plain .NET): runs work "on the main thread".
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// There is no UI thread here, so the action runs at once on the caller's thread.
    /// </summary>
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            action();
        }
    }
}
