// Stand-in for MvvmCross (not served here): wrapping an exception with a message.
using System;

namespace MvvmCross.Exceptions
{
    /// <summary>Extension methods on <see cref="Exception"/>.</summary>
    public static class MvxExceptionExtensions
    {
        /// <summary>Returns an <see cref="MvxException"/> with the message, wrapping the exception.</summary>
        public static MvxException MvxWrap(this Exception exception, string message)
        {
            return new MvxException(exception, message);
        }
    }
}
