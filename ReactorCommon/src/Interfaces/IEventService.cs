/*
 * Reads, updates and marks alerts per device token. UpdateAlerts takes reactor event models rather
 * than the stored records IDbService uses, and GetNotReadEvents has no default count here.
 */
using Reactor.Common.Models.Alerts;
using Reactor.Common.Models.Reactor;
using System.Collections.Generic;

namespace Reactor.Common.Interfaces
{
    public interface IEventService
    {
        List<AlertModel> GetAlertsFromDatabase(string deviceToken);
        IEnumerable<AlertModel> GetNotReadEvents(string deviceToken, int maxEventCount);
        void SetReadEvents(IEnumerable<AlertModel> events, string deviceToken);
        void UpdateAlerts(List<ReactorEventModel> events, string deviceToken);
    }
}
