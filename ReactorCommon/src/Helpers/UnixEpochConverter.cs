/*
 * Turns Unix timestamps counted in seconds into UTC DateTime values.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Reactor.Common.Helpers
{
    internal class UnixEpochConverter
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime FromUnixTime(long unixTime)
        {
            // Counts seconds, not milliseconds; e.g. 86400 gives 1970-01-02 00:00 with Kind Utc.
            return _epoch.AddSeconds(unixTime);
        }
    }
}
