// Stand-in for Xamarin.Essentials (throws on plain .NET): the device's network state, switched by the host.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Reports Internet access unless the host has set another state.
    /// </summary>
    public static class Connectivity
    {
        private static volatile NetworkAccess _networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _networkAccess;

        /// <summary>
        /// Host plumbing: takes the device off line (None) or back on line (Internet).
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess networkAccess)
        {
            _networkAccess = networkAccess;
        }
    }
}
