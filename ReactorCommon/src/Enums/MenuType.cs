/*
 * Menu entries, each with a LocalizedString label. Values are explicit and start at 1, so the
 * default 0 matches no member and reordering keeps values stable.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum MenuType
    {
        [LocalizedString("Dashboard", true)]
        Dashboard = 1,
        [LocalizedString("Reports", true)]
        Reports = 2,
        [LocalizedString("Settings", true)]
        Settings = 3,
        [LocalizedString("SignOut", true)]
        SignOut = 4,
        [LocalizedString("Company", true)]
        Company = 5,
        [LocalizedString("Map", true)]
        Map = 6,
    }
}
