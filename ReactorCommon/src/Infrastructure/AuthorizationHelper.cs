/*
 * Builds a device token as the imei and the key joined by a colon, and recovers the imei as the
 * text before the first colon, e.g. "123:abc" gives "123".
 */
using System;
using System.Linq;

namespace Reactor.Common.Infrastructure
{
    public static class AuthorizationHelper
    {
        public static string GetDeviceToken(string imei, string key)
        {
            return $"{imei}:{key}";
        }

        public static string GetImeiFromToken(string deviceToken)
        {
            return deviceToken.Split(new[] { ":" }, StringSplitOptions.None).FirstOrDefault();
        }
    }
}
