/*
 * Two action kinds: opening the app or opening a URL.
 */
namespace Reactor.Droid.Helpers
{
    enum ActionType
    {
        OpenApp,
        Url
    }
}
