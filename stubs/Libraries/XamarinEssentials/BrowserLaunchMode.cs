// Stand-in for Xamarin.Essentials (throws on plain .NET): where a page opens.
namespace Xamarin.Essentials
{
    /// <summary>
    /// In-app or external browser.
    /// </summary>
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }
}
