// Stand-in for MvvmCross.Plugin.WebBrowser's Android task (opens the phone's browser): prints the page.
using System;
using MvvmCross.Plugin.WebBrowser;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Prints the address of each web page the app opens.
    /// </summary>
    public class ConsoleWebBrowserTask : IMvxWebBrowserTask
    {
        public void ShowWebPage(string url)
        {
            Console.WriteLine("[browser] " + url);
        }
    }
}
