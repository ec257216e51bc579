/*
 * Wraps an API result together with its ErrorState and optional error text.
 */
using Reactor.Common.Enums;
using Reactor.Common.Interfaces;

namespace Reactor.Common.Infrastructure
{
    public class ResponseWrapper<T>
        where T : new()
    {
        public string Error { get; set; } = string.Empty;

        public ResponseWrapper(ErrorState status)
        {
            ErrorState = status;
            // Result is never null after construction, so callers can read it even after a
            // failure.
            Result = new T();
        }

        /// <summary>
        /// Starts as ServiceUnavailable, so success must be set explicitly.
        /// </summary>
        public ResponseWrapper()
            : this(ErrorState.ServiceUnavailable)
        {
        }

        public ErrorState ErrorState { get; set; }

        public T Result { get; set; }

        public bool IsSuccess => ErrorState == ErrorState.Success;

        public string ToStringError()
        {
            // Explicit error text wins; otherwise the enum name is returned, e.g.
            // "ServiceUnavailable".
            if (!string.IsNullOrEmpty(Error))
            {
                return Error;
            }

            return ErrorState.ToString();
        }
    }
}
