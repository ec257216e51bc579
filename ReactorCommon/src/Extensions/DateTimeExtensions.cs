/*
 * Converts a DateTime to a DateTimeOffset, clamping instants at or before the minimum UTC value to
 * DateTimeOffset.MinValue.
 */
using System;

namespace Reactor.Common.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTimeOffset ToDateTimeOffset(this DateTime dateTime)
        {
            return dateTime.ToUniversalTime() <= DateTimeOffset.MinValue.UtcDateTime ? DateTimeOffset.MinValue : new DateTimeOffset(dateTime);
        }
    }
}
