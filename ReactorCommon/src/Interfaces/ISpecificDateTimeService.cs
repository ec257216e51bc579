/*
 * Formats a DateTime or DateTimeOffset with a format string supplied by the caller.
 */
using System;

namespace Reactor.Common.Interfaces
{
    public interface ISpecificDateTimeService
    {
        string ToSpecificTimeFormat(DateTime dateTime, string dateFormat);
        string ToSpecificTimeFormat(DateTimeOffset dateTime, string dateFormat);
    }
}
