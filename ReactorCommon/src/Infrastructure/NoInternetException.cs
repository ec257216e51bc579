using System;

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Represents a request that failed because there was no network connection.
    /// </summary>
    [Serializable]
    public class NoInternetException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoInternetException"/> class.
        /// </summary>
        public NoInternetException() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoInternetException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public NoInternetException(string message) : base(message)
        {
        }
    }
}
