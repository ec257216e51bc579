// Stand-in for Xamarin.Essentials (throws on plain .NET): the kinds of network access.
namespace Xamarin.Essentials
{
    /// <summary>
    /// How far the device can reach.
    /// </summary>
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }
}
