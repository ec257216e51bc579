// Stand-in for Xamarin.Essentials (throws on plain .NET): the app's version.
using System.Reflection;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The version of the running program's entry assembly, or "1.0" without one.
    /// </summary>
    public static class AppInfo
    {
        public static string VersionString => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0";
    }
}
