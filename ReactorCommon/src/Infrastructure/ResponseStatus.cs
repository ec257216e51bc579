/*
 * Plain data holder pairing a response type with custom error text.
 */
using Reactor.Common.Enums;

namespace Reactor.Common.Infrastructure
{
    public class ResponseStatus
    {
        public ResponseType ResponseType { get; set; }

        public string CustomError { get; set; }
    }
}
