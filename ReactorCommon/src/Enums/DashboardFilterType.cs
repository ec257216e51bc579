/*
 * Dashboard filter choices, each with a LocalizedString label named after the member.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum DashboardFilterType
    {
        [LocalizedString("All", true)]
        All,
        [LocalizedString("On", true)]
        On,
        [LocalizedString("Off", true)]
        Off
    }
}
