/*
 * Tries to open a deep link target, given the current menu if known, and returns whether it
 * succeeded.
 */
using Reactor.Common.Enums;
using System.Threading.Tasks;

namespace Reactor.Common.Services
{
    public interface IDeepLinkingService
    {
        Task<bool> TryNavigateToTarget(MenuType? currentMenuType = null);
    }
}
