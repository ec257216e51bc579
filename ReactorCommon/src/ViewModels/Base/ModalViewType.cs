/*
 * Enumerates modal view kinds: pressure, three temperatures and two drum levels.
 */
namespace Reactor.Common.ViewModels.Base
{
    public enum ModalViewType
    {
        Pressure,
        TemperatureA,
        TemperatureB,
        TemperatureHose,
        DrumLevelA,
        DrumLevelB
    }
}
