/*
 * Lets a type expose how it handles a bad response, and names the two failure kinds with their
 * message keys.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Infrastructure
{
    public interface IInvalidResponseHandling
    {
        InvalidResponseHandling InvalidResponseHandling { get; }
    }

    public enum InvalidResponseHandlingType
    {
        /// <summary>
        /// None carries no message key.
        /// </summary>
        None,

        [LocalizedString("NoInternetConnection")]
        NoInternet,
        [LocalizedString("UnexpectedServerResponse")]
        InvalidData
    }
}
