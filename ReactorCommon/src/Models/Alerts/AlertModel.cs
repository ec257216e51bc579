using System;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Alerts
{
    /// <summary>
    /// One reactor event as shown in the event lists; ErrorCode identifies it within a device.
    /// </summary>
    public class AlertModel
    {
        public AlertType AlertType { get; set; }

        public string ErrorCode { get; set; }

        public string Description { get; set; }

        public DateTimeOffset Date { get; set; }
    }
}
