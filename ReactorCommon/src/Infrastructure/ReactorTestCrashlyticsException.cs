using System;

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Exists only to deliberately raise a test crash report.
    /// </summary>
    [Serializable]
    public class ReactorTestCrashlyticsException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReactorTestCrashlyticsException"/> class.
        /// </summary>
        public ReactorTestCrashlyticsException() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReactorTestCrashlyticsException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public ReactorTestCrashlyticsException(string message) : base(message)
        {
        }
    }
}
