/*
 * Contract for analytics and crash reporting. It logs events with optional attributes, sets user
 * parameters, reports exceptions and times reads.
 */
using System;
using System.Collections.Generic;

namespace Reactor.Common.Interfaces
{
    public interface IAnalytics
    {
        void LogEvent(string eventName, Dictionary<object, object> attributes = null);
        void SetUserParameter(string key, string value);
        void LogCrash(Exception exception);

        void ResetReadTime();
        void LogReadTime();

        void SendTestCrash();
        void SendTestCrashlyticsCrash();
    }
}
