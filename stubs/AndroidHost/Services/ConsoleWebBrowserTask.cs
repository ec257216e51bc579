// Stand-in for MvvmCross.Plugin.WebBrowser's Android task (opens the phone's browser): prints the page.
using System;
using System.Collections.Concurrent;
using MvvmCross.Plugin.WebBrowser;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Prints the address of each web page the app opens.
    /// </summary>
    public class ConsoleWebBrowserTask : IMvxWebBrowserTask
    {
        /// <summary>
        /// Pages opened so far.
        /// </summary>
        public static ConcurrentQueue<string> Opened { get; } = new ConcurrentQueue<string>();

        public void ShowWebPage(string url)
        {
            Opened.Enqueue(url);
            Console.WriteLine("[browser] " + url);
        }
    }
}
