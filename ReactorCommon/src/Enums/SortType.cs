using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    /// <summary>
    /// Sort orders for the reactor list, each with a label key. The three usage and time metrics
    /// also carry a second key for their dashboard column header.
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// Status, name and model have no dashboard header key.
        /// </summary>
        [LocalizedString("ReactorStatus")]
        ReactorStatus,
        [LocalizedString("DailyMaterialUsage")]
        [DashboardHeaderLocalisedString("DashboardHeaderDailyMaterialUsage")]
        DailyMaterialUsage,
        [LocalizedString("DailyPowerOnTime")]
        [DashboardHeaderLocalisedString("DashboardHeaderDailyPowerOnTime")]
        DailyPowerOnTime,
        [LocalizedString("ActualSprayTime")]
        [DashboardHeaderLocalisedString("DashboardHeaderActualSprayTime")]
        ActualSprayTime,
        [LocalizedString("ReactorName")]
        ReactorName,
        [LocalizedString("ReactorModel")]
        ReactorModel
    }
}
