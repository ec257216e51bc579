/*
 * An observable list of alerts in which each batch added by AddRangeWithTimer gets timers that
 * later delete it. Each call splits its batch by AlertType order into server events (before
 * MultiUserSystemName) and the rest. It stores each group's error codes under a new Guid together
 * with a Timer built from LiveTime. When a timer's callback runs, it removes every alert that
 * still carries one of those codes and forgets the entry. List changes go through
 * InvokeOnMainThread, which queues them on the MvvmCross main-thread dispatcher and runs them
 * under the lock that the timer callbacks also take.
 */
using MvvmCross.Base;
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Alerts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Reactor.Common.Extensions
{
    /// <summary>
    /// Pairs a Timer with the error codes of the alerts its callback removes; AddRangeWithTimer
    /// trims this list when a newer batch takes over a code.
    /// </summary>
    internal class TimerItem
    {
        public Timer Timer { get; set; }

        public List<string> Codes { get; set; }
    }

    public class ReactorObservableCollection : ObservableCollection<AlertModel>
    {
        /// <summary>
        /// Keyed by the Guid passed to each Timer as its state, so TimerCallback can find its
        /// codes.
        /// </summary>
        private Dictionary<Guid, TimerItem> _timers = new Dictionary<Guid, TimerItem>();

        private readonly object _synchronizationObject = new object();

        /// <summary>
        /// Milliseconds passed as both the due time and the period of each Timer: 60 seconds.
        /// </summary>
        private const int LiveTime = 60000;

        public void AddRangeWithTimer(IEnumerable<AlertModel> items)
        {
            lock (_synchronizationObject)
            {
                // A null or empty batch returns before any timer is created.
                if (items == null || !items.Any())
                    return;

                // The batch is enumerated again inside the queued action, so a lazy sequence is
                // read when the dispatcher runs it.
                InvokeOnMainThread(() =>
                {
                    var serverEvents = items.Where(x => x.AlertType < Enums.AlertType.MultiUserSystemName);
                    var serverEventId = Guid.NewGuid();
                    // A timer entry is created for each group even when that group has no alerts.
                    _timers[serverEventId] = new TimerItem
                    {
                        Codes = serverEvents.Select(x => x.ErrorCode).ToList(),
                        Timer = new Timer(TimerCallback, serverEventId, LiveTime, LiveTime, false)
                    };

                    var errors = items.Where(x => x.AlertType >= Enums.AlertType.MultiUserSystemName);
                    var errorId = Guid.NewGuid();
                    _timers[errorId] = new TimerItem
                    {
                        Codes = errors.Select(x => x.ErrorCode).ToList(),
                        Timer = new Timer(TimerCallback, errorId, LiveTime, LiveTime, false)
                    };

                    foreach (var item in items)
                    {
                        // An alert with the same type and code replaces the old entry; dropping
                        // the code from an earlier timer's list stops that timer from deleting
                        // alerts with that code.
                        var existingItem = this.FirstOrDefault(x => x.AlertType == item.AlertType && x.ErrorCode == item.ErrorCode);
                        if (existingItem != null)
                        {
                            // The two new ids are excluded so the new batch keeps the code. Only
                            // the first earlier timer listing the code loses it, so it no longer
                            // deletes the replacement alert.
                            _timers.FirstOrDefault(x => x.Key != serverEventId && x.Key != errorId && x.Value.Codes.Contains(item.ErrorCode)).Value?.Codes.Remove(item.ErrorCode);
                            Remove(existingItem);
                        }

                        // Inserting at 0 puts the newest first, so a batch [a, b] ends up as b
                        // above a.
                        Insert(0, item);
                    }
                });
            }
        }

        private void TimerCallback(object state)
        {
            lock (_synchronizationObject)
            {
                // The state is the boxed Guid given at creation, and its string form parses back
                // to the same key.
                var id = Guid.Parse(state.ToString());
                var codes = _timers[id].Codes;
                // Matching is by error code alone, regardless of AlertType. The list is
                // materialized before the entry is removed.
                var itemsToDelete = Items.Where(x => codes.Any(y => x.ErrorCode == y)).ToList();
                _timers.Remove(id);

                if (itemsToDelete.Any())
                {
                    InvokeOnMainThread(() =>
                    {
                        foreach (var item in itemsToDelete)
                        {
                            Remove(item);
                        }
                    });
                }
            }
        }

        public void RemoveWithTimer(AlertModel item)
        {
            lock (_synchronizationObject)
            {
                // Leaves the timer code lists unchanged.
                InvokeOnMainThread(() => Remove(item));
            }
        }

        public void RemoveAllServerEvents()
        {
            // Uses the same AlertType threshold as AddRangeWithTimer. Timer code lists are left as
            // they are, so a later callback finds nothing for these codes unless the codes were
            // added again.
            var itemsToDelete = Items.Where(e => e.AlertType < Enums.AlertType.MultiUserSystemName).ToList();
            if (itemsToDelete.Any())
            {
                InvokeOnMainThread(() =>
                {
                    foreach (var item in itemsToDelete)
                    {
                        Remove(item);
                    }
                });
            }
        }

        /// <summary>
        /// When no dispatcher is registered the action is not run. The action runs under the lock,
        /// as the timers and the list are changed from the timer threads too.
        /// </summary>
        protected void InvokeOnMainThread(Action action)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance?.RequestMainThreadAction(() =>
            {
                lock (_synchronizationObject)
                {
                    action();
                }
            }, true);
        }
    }
}
