// Stand-in for the AppTrackingTransparencyService (an iOS prompt): Android needs no permission.
using System.Threading.Tasks;
using Reactor.Common.Interfaces;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Reports that no tracking permission is needed.
    /// </summary>
    public class ConsoleAppTrackingTransparencyService : IAppTrackingTransparencyService
    {
        public bool NeedRequestTrackingPermission()
        {
            return false;
        }

        public Task<bool> RequestTrackingPermissionIfNeeded()
        {
            return Task.FromResult(true);
        }
    }
}
