// Stand-in for MvvmCross (not served here): log levels.
namespace MvvmCross.Logging
{
    /// <summary>Severity of a log entry.</summary>
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
