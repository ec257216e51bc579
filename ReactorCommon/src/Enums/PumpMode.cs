/*
 * Pump modes with display labels. Park and Parked share the ActivePark label, and None has no
 * label.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum PumpMode
    {
        None,
        [LocalizedString("Connecting", false)]
        Connecting,
        [LocalizedString("ActiveSpray", true)]
        Spray,
        [LocalizedString("ActiveJog", true)]
        Jog,
        [LocalizedString("ActivePark", true)]
        Park,
        [LocalizedString("ActivePark", true)]
        Parked,
    }
}
