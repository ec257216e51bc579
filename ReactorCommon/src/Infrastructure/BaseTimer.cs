/*
 * Wraps a Timer that repeatedly runs an async callback after an initial delay, skipping the
 * callback while AppSettings reports the app in the background. Start disposes the previous timer
 * before creating a new one, so each instance drives one timer at a time. ReStart replaces the
 * stored delay and period, so later Start calls reuse them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Infrastructure
{
    public class BaseTimer
    {
        #region Fields

        protected Timer _timer;
        readonly Func<Task> _callbackTask;

        protected int PeriodTimeMs;
        protected int DelayTimeMs;

        #endregion

        #region Props

        /// <summary>
        /// Falls back to CancellationToken.None until Start has created a timer.
        /// </summary>
        public CancellationToken TimerCancellationToken => _timer?.Token ?? CancellationToken.None;

        #endregion

        #region Constructor

        public BaseTimer(Func<Task> callbackTask, int periodTimeMs, int delayTimeMs = 0)
        {
            _callbackTask = callbackTask;
            this.PeriodTimeMs = periodTimeMs;
            this.DelayTimeMs = delayTimeMs;
        }

        #endregion

        #region Methods

        public void Start()
        {
            this.Start(DelayTimeMs, PeriodTimeMs);
        }

        public virtual void ReStart(int delayTimeMs, int periodTimeMs)
        {
            this.PeriodTimeMs = periodTimeMs;
            this.DelayTimeMs = delayTimeMs;
            this.Start();
        }

        protected virtual void Start(int delayTimeMs, int period)
        {
            this.Dispose();
            _timer = new Timer(TimerCallback, 1, delayTimeMs, period, true);
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }

        async void TimerCallback(object state)
        {
            // Ticks keep firing while in the background; only the callback is skipped.
            if(!AppSettings.Instance.IsInBackground)
            {
                await _callbackTask.Invoke();
            }
        }

        #endregion
    }
}
