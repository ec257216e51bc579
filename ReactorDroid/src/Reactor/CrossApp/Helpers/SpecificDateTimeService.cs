using System;
using System.Globalization;
using Reactor.Common.Interfaces;

namespace Reactor.CrossApp.Helpers
{
    /// <summary>
    /// Formats the date in the given format followed by the time in the current culture's short
    /// time; an empty format gives the time alone, as the time picker caption asks for.
    /// </summary>
    public class SpecificDateTimeService : ISpecificDateTimeService
    {
        public string ToSpecificTimeFormat(DateTime dateTime, string dateFormat)
        {
            var date = string.IsNullOrEmpty(dateFormat) ? string.Empty : dateTime.ToString(dateFormat, CultureInfo.CurrentCulture);
            return date + dateTime.ToString("t", CultureInfo.CurrentCulture);
        }

        public string ToSpecificTimeFormat(DateTimeOffset dateTime, string dateFormat)
        {
            var date = string.IsNullOrEmpty(dateFormat) ? string.Empty : dateTime.ToString(dateFormat, CultureInfo.CurrentCulture);
            return date + dateTime.ToString("t", CultureInfo.CurrentCulture);
        }
    }
}
