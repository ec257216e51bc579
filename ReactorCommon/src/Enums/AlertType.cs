/*
 * Kinds of alert; ReactorObservableCollection compares these by numeric order, with members before
 * MultiUserSystemName counted as server events, so member order matters.
 */
namespace Reactor.Common.Enums
{
    public enum AlertType
    {
        None,
        Alarm,
        Deviation,
        Advisory,
        RecordOnly,
        MultiUserSystemName,
        MultiUserCycles,
        MultiUserSetpoint,
        Default,
        GotoMenu,
        MotorRaceCondition,
        NonStallingPump
    }
}
