// Stand-in for Xamarin.Essentials (throws on plain .NET): a device feature that is missing.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Thrown when the device lacks a feature.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
