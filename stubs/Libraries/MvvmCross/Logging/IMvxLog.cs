// Stand-in for MvvmCross (not served here): logger contract.
using System;

namespace MvvmCross.Logging
{
    /// <summary>Writes log entries.</summary>
    public interface IMvxLog
    {
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }
}
