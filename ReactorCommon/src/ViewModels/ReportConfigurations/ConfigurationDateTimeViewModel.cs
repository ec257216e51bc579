/*
 * Replaces the base clamping so an out-of-range date moves to the Min or Max day while keeping the
 * chosen hour and minute, with seconds reset to zero.
 */
using System;

namespace Reactor.Common.ViewModels.ReportConfigurations
{
    public class ConfigurationDateTimeViewModel : ConfigurationDateViewModel
    {
        protected override void CheckMinMax()
        {
            if (Min.HasValue)
            {
                if (SelectedDateTime.Date < Min.Value.Date)
                {
                    // Example: day 3 at 14:25 with Min on day 5 at 09:00 becomes day 5 at
                    // 14:25:00.
                    SelectedDateTime = new DateTime(Min.Value.Year, Min.Value.Month, Min.Value.Day,
                        SelectedDateTime.Hour, SelectedDateTime.Minute, 0);
                }
            }

            if (Max.HasValue)
            {
                if (SelectedDateTime.Date > Max.Value.Date)
                {
                    SelectedDateTime = new DateTime(Max.Value.Year, Max.Value.Month, Max.Value.Day,
                        SelectedDateTime.Hour, SelectedDateTime.Minute, 0);
                }
            }
        }
    }
}
