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
        /// Passed straight to the timer as the period, like PeriodTimeSec.
        /// </summary>
        private const int InvalidDataPeriodTimeSec = 3000;

        int _currentPeriod;

        public DashboardTimer(Func<Task> callbackTask, int periodTimeSec, int delayTimeSec) : base(callbackTask, periodTimeSec, delayTimeSec)
        {
        }

        protected override void Start(int delayTimeSec, int period)
        {
            _currentPeriod = period;
            base.Start(delayTimeSec, period);
        }

        /// <summary>
        /// Restarts only when the period actually has to change, so repeated calls with the same
        /// state do not reset the schedule. Does nothing before Start.
        /// </summary>
        public void ChangePeriodByErrorStateIfNecessary(ErrorState errorState)
        {
            if(_timer != null)
            {
                var newPeriod = errorState == ErrorState.DataInvalid ? InvalidDataPeriodTimeSec : PeriodTimeSec;

                if(_currentPeriod != newPeriod)
                {
                    // A zero delay triggers an immediate poll with the new period; PeriodTimeSec
                    // keeps the normal period to return to.
                    this.Start(0, newPeriod);
                }
            }
        }

        public override void ReStart(int delayTimeSec, int periodTimeSec)
        {
            _currentPeriod = periodTimeSec;
            base.ReStart(delayTimeSec, periodTimeSec);
        }
    }
}
