// Stand-in for MvvmCross (not served here): logger writing to the console's error stream.
using System;

namespace MvvmCross.Logging
{
    /// <summary>Writes each entry, with its exception, to <see cref="Console.Error"/>.</summary>
    public class MvxConsoleLog : IMvxLog
    {
        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
        {
            if (messageFunc == null)
            {
                return true;
            }

            var message = messageFunc();
            if (formatParameters != null && formatParameters.Length > 0)
            {
                message = string.Format(message, formatParameters);
            }

            Console.Error.WriteLine("[" + logLevel + "] " + message + (exception == null ? string.Empty : " " + exception));
            return true;
        }
    }
}
