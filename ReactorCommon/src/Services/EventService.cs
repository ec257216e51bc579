/*
 * Passes alert reads and writes for one device token straight to the database service inherited
 * from BaseDataManager. UpdateAlerts first converts each incoming event with ToDBAlert for that
 * token. GetAlertsFromDatabase materializes the result into a list, while GetNotReadEvents returns
 * the database's sequence as is.
 */
using System.Collections.Generic;
using System.Linq;
using Reactor.Common.Extensions;
using Reactor.Common.Interfaces;
using Reactor.Common.Models.Alerts;
using Reactor.Common.Models.Reactor;

namespace Reactor.Common.Services
{
    public class EventService : BaseDataManager, IEventService
    {
        public List<AlertModel> GetAlertsFromDatabase(string deviceToken)
        {
            return _dbService.GetAllAlerts(deviceToken).ToList();
        }

        public void UpdateAlerts(List<ReactorEventModel> events, string deviceToken)
        {
            _dbService.UpdateAlerts(events.Select(x => x.ToDBAlert(deviceToken)), deviceToken);
        }

        public IEnumerable<AlertModel> GetNotReadEvents(string deviceToken, int maxEventCount)
        {
            return _dbService.GetNotReadEvents(deviceToken, maxEventCount);
        }

        public void SetReadEvents(IEnumerable<AlertModel> events, string deviceToken)
        {
            _dbService.SetReadEvents(events, deviceToken);
        }
    }
}
