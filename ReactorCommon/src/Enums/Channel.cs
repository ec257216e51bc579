/*
 * Channels; both tanks carry LocalizedString labels containing a line break, while Hose has no
 * attribute.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum Channel
    {
        [LocalizedString("A\nISO", false)]
        TankA,
        [LocalizedString("B\nRES", false)]
        TankB,
        Hose,
    }
}
