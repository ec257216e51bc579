/*
 * Sorts and filters lists of dashboard reactor models. SortBy builds one LINQ ordering in which
 * validity and access always outrank the chosen key, and status and IMEI break ties. FilterBy
 * keeps reactors by daily on/off state.
 */
using Galbenix.Reactor.Models.Reactor;
using Newtonsoft.Json;
using Reactor.Common.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Reactor.Common.Extensions
{
    public static class DashboardExtensions
    {
        public static List<DashboardReactorModel> SortBy(this List<DashboardReactorModel> reactors, SortType sortType)
        {
            // Descending on a bool puts true first, so valid-status reactors lead. Ascending on
            // NoAccess puts false first, so accessible reactors come before no-access ones.
            var sortedList = reactors.OrderByDescending(r => r.IsValidStatus).ThenBy(r => r.Details.NoAccess);
            switch (sortType)
            {
                case SortType.ReactorStatus:
                    sortedList = sortedList.ThenBy(r => r.CurrentStatus);
                    break;
                case SortType.DailyPowerOnTime:
                    sortedList = sortedList.ThenByDescending(r => r.DailyPowerOnTime.Value);
                    break;
                case SortType.ActualSprayTime:
                    sortedList = sortedList.ThenByDescending(r => r.ActualSprayTime.Value);
                    break;
                case SortType.DailyMaterialUsage:
                    sortedList = sortedList.ThenByDescending(r => r.DailyMaterialUsage.Value);
                    break;
                case SortType.ReactorName:
                    sortedList = sortedList.ThenBy(r => r.Name);
                    break;
                case SortType.ReactorModel:
                    sortedList = sortedList.ThenBy(r => r.SystemType);
                    break;
                default:
                    // An unrecognized sort type returns the input list itself, not a copy, and
                    // without even the validity and access ordering.
                    return reactors;
            }

            // For ReactorStatus the CurrentStatus key repeats, so only Imei still breaks ties.
            // ToList runs the deferred ordering.
            return sortedList.ThenBy(r => r.CurrentStatus).ThenBy(r => r.Imei).ToList();
        }

        public static List<DashboardReactorModel> FilterBy(this List<DashboardReactorModel> reactors, DashboardFilterType filterType)
        {
            IEnumerable<DashboardReactorModel> filteredReactors;
            switch (filterType)
            {
                case DashboardFilterType.On:
                    // On and Off both drop KeyInvalid and no-access reactors, so such a reactor
                    // appears only under All.
                    filteredReactors = reactors.Where(r => r.DailyStatus == ReactorDailyStatus.On && r.CurrentStatus != ReactorCurrentStatus.KeyInvalid && !r.Details.NoAccess);
                    break;
                case DashboardFilterType.Off:
                    filteredReactors = reactors.Where(r => r.DailyStatus == ReactorDailyStatus.Off && r.CurrentStatus != ReactorCurrentStatus.KeyInvalid && !r.Details.NoAccess);
                    break;
                case DashboardFilterType.All:
                default:
                    // All and any unknown value keep every reactor, but ToList still returns a new
                    // list.
                    filteredReactors = reactors;
                    break;
            }

            return filteredReactors.ToList();
        }
    }
}
