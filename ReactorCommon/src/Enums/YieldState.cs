/*
 * Progress of a yield calculation: not started, running or finished.
 */
namespace Reactor.Common.Enums
{
    public enum YieldState
    {
        NotStarted,
        Running,
        Finished
    }
}
