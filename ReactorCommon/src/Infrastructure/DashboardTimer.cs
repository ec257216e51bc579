using System;
using System.Threading.Tasks;
using Reactor.Common.Enums;

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Dashboard poller that switches to a different period while the service reports invalid data.
    /// </summary>
    public class DashboardTimer : BaseTimer
    {
        /// <summary>
        /// Passed straight to the timer as the period, like PeriodTimeMs.
        /// </summary>
        private const int InvalidDataPeriodTimeMs = 3000;

        int _currentPeriod;

        public DashboardTimer(Func<Task> callbackTask, int periodTimeMs, int delayTimeMs) : base(callbackTask, periodTimeMs, delayTimeMs)
        {
        }

        protected override void Start(int delayTimeMs, int period)
        {
            _currentPeriod = period;
            base.Start(delayTimeMs, period);
        }

        /// <summary>
        /// Restarts only when the period actually has to change, so repeated calls with the same
        /// state do not reset the schedule. Does nothing before Start.
        /// </summary>
        public void ChangePeriodByErrorStateIfNecessary(ErrorState errorState)
        {
            if(_timer != null)
            {
                var newPeriod = errorState == ErrorState.DataInvalid ? InvalidDataPeriodTimeMs : PeriodTimeMs;

                if(_currentPeriod != newPeriod)
                {
                    // A zero delay triggers an immediate poll with the new period; PeriodTimeMs
                    // keeps the normal period to return to.
                    this.Start(0, newPeriod);
                }
            }
        }

        public override void ReStart(int delayTimeMs, int periodTimeMs)
        {
            _currentPeriod = periodTimeMs;
            base.ReStart(delayTimeMs, periodTimeMs);
        }
    }
}
