// Stand-in for AndroidAnalytics (Firebase/AppCenter on the phone): prints analytics events to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using Reactor.Common.Interfaces;

namespace Reactor.AndroidHost.Services
{
    /// <summary>
    /// Logs analytics events, user parameters and crashes as console lines.
    /// </summary>
    public class ConsoleAnalytics : IAnalytics
    {
        public void LogEvent(string eventName, Dictionary<object, object> attributes = null)
        {
            string details = attributes == null ? string.Empty : " " + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value));
            Console.WriteLine("[analytics] " + eventName + details);
        }

        public void SetUserParameter(string key, string value)
        {
            Console.WriteLine("[analytics] user " + key + "=" + value);
        }

        public void LogCrash(Exception exception)
        {
            Console.WriteLine("[analytics] crash " + exception);
        }

        public void ResetReadTime()
        {
        }

        public void LogReadTime()
        {
        }

        public void SendTestCrash()
        {
            throw new InvalidOperationException("Test crash");
        }

        public void SendTestCrashlyticsCrash()
        {
            throw new InvalidOperationException("Test Crashlytics crash");
        }
    }
}
