/*
 * Targets a deep link can point to.
 */
namespace Reactor.Common.Services
{
    public enum DeepLinkParameter
    {
        DashboardMenu,
        Registration,
        ChangePassword,
        Reactor
    }
}
