/*
 * Checks whether tracking permission must be requested, and requests it when needed.
 */
using System.Threading.Tasks;

namespace Reactor.Common.Interfaces
{
    public interface IAppTrackingTransparencyService
    {
        bool NeedRequestTrackingPermission();
        Task<bool> RequestTrackingPermissionIfNeeded();
    }
}
