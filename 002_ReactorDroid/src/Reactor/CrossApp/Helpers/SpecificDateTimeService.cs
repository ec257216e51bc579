using System;
using System.Globalization;
using Reactor.Common.Interfaces;

namespace Reactor.CrossApp.Helpers
{
    /// <summary>
    /// Formats dates in the current culture; an empty format gives the culture's short time, as
    /// the time picker caption asks for.
    /// </summary>
    public class SpecificDateTimeService : ISpecificDateTimeService
    {
        public string ToSpecificTimeFormat(DateTime dateTime, string dateFormat)
        {
            return dateTime.ToString(string.IsNullOrEmpty(dateFormat) ? "t" : dateFormat, CultureInfo.CurrentCulture);
        }

        public string ToSpecificTimeFormat(DateTimeOffset dateTime, string dateFormat)
        {
            return dateTime.ToString(string.IsNullOrEmpty(dateFormat) ? "t" : dateFormat, CultureInfo.CurrentCulture);
        }
    }
}
