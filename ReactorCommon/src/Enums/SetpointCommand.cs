/*
 * Commands that write a state or setpoint to a reactor. None is the default value 0.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum SetpointCommand
    {
        None,

        /// <summary>
        /// StateSystemPower has no LocalizedString, unlike the pump and heater states after it.
        /// </summary>
        StateSystemPower,
        [LocalizedString("CommandStatePump", false)]
        StatePump,
        [LocalizedString("CommandStateHeaterA", false)]
        StateHeaterA,
        [LocalizedString("CommandStateHeaterB", false)]
        StateHeaterB,
        [LocalizedString("CommandStateHeaterHose", false)]
        StateHeaterHose,
        [LocalizedString("StringSystemName", false)]
        StringSystemName,
        [LocalizedString("CommandControlModePump", false)]
        ControlModePump,
        /// <summary>
        /// The numeric setpoints and the counter or reset commands from here on carry no
        /// localization key.
        /// </summary>
        TemperatureHeaterASetpoint,
        TemperatureHeaterBSetpoint,
        TemperatureHeaterHoseSetpoint,
        PressurePumpSetpoint,
        CurrentHoseSetpoint,
        PumpJogLevelSetpoint,
        CommandCyclesPumpResettable,
        CommandKeyInformationAccessReset
    }
}
