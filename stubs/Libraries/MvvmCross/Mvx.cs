// Stand-in for MvvmCross (not served here): the static entry point to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>Static access to the current IoC container.</summary>
    public static class Mvx
    {
        /// <summary>The container; replaced by <see cref="MvxIoCProvider.Initialize"/>.</summary>
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Instance;
    }
}
