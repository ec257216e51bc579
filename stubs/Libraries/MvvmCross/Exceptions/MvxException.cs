// Stand-in for MvvmCross (not served here): the library's exception type.
using System;

namespace MvvmCross.Exceptions
{
    /// <summary>Exception raised by the MvvmCross stand-in, or wrapping another one.</summary>
    public class MvxException : Exception
    {
        public MvxException(string message)
            : base(message)
        {
        }

        public MvxException(Exception innerException, string message)
            : base(message, innerException)
        {
        }
    }
}
