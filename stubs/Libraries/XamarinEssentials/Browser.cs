// Stand-in for Xamarin.Essentials (throws on plain .NET): opens a page by handing it to the host.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Gives each page to Opened, which prints it unless the host sets its own handler.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Host plumbing: receives the address of each page opened.
        /// </summary>
        public static Action<string> Opened { get; set; } = uri => Console.WriteLine("[browser] " + uri);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Opened?.Invoke(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            return OpenAsync(uri.OriginalString, launchMode);
        }
    }
}
