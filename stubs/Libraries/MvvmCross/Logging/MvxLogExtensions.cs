// Stand-in for MvvmCross (not served here): shorthand logging methods.
using System;

namespace MvvmCross.Logging
{
    /// <summary>Shorthands for <see cref="IMvxLog.Log"/>.</summary>
    public static class MvxLogExtensions
    {
        public static void Error(this IMvxLog logger, string message)
        {
            logger.Log(MvxLogLevel.Error, () => message);
        }

        public static void ErrorException(this IMvxLog logger, string message, Exception exception, params object[] formatParams)
        {
            logger.Log(MvxLogLevel.Error, () => message, exception, formatParams);
        }
    }
}
