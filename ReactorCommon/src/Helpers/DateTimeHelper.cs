/*
 * Converts dates to Unix-epoch milliseconds and formats an hour and minute of today through the
 * registered ISpecificDateTimeService.
 */
using System;
using Reactor.Common.Extensions;
using Reactor.Common.Interfaces;
using MvvmCross;

namespace Reactor.Common.Helpers
{
    public class DateTimeHelper
    {
        public static long GetTotalMillisecondsFromDate(DateTime dateTime)
        {
            var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Unspecified kinds are treated as local before conversion, and the cast truncates the
            // fraction; e.g. 1970-01-01 00:00:01.0004 UTC gives 1000.
            return (long)(dateTime.ToUniversalTime() - epochStart).TotalMilliseconds;
        }

        public static string GetStringTime(int hour, int min)
        {
            // Seconds are zero; an hour outside 0–23 or a minute outside 0–59 makes the DateTime
            // constructor throw.
            return Mvx.IoCProvider.Resolve<ISpecificDateTimeService>().ToSpecificTimeFormat(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, min, 0).ToDateTimeOffset(), string.Empty);
        }
    }
}
