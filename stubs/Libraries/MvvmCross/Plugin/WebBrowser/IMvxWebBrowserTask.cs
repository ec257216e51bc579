// Stand-in for MvvmCross.Plugin.WebBrowser (not served here): opening a web page.
namespace MvvmCross.Plugin.WebBrowser
{
    /// <summary>Opens a web page; the platform (host) implements it.</summary>
    public interface IMvxWebBrowserTask
    {
        void ShowWebPage(string url);
    }
}
