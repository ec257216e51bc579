/*
 * Delegate that takes one untyped state object and returns nothing.
 */
namespace Reactor.Common.Infrastructure
{
    public delegate void TimerCallback(object state);
}
