using Reactor.Common.Enums;

namespace Reactor.Common.Models
{
    /// <summary>
    /// Outcome of a Pinpoint endpoint registration: Success only for an accepted update.
    /// </summary>
    public class PinpointNotificationResponse
    {
        public ErrorState StatusCode { get; set; }

        public string Message { get; set; }
    }
}
