using System.Collections.Generic;

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// A response body parsed into T, with the HTTP response headers.
    /// </summary>
    public class ApiResponseWithHeaders<T>
    {
        public ApiResponseWithHeaders(T result)
        {
            Result = result;
        }

        public T Result { get; }

        public Dictionary<string, string> ResponseHeaders { get; set; }
    }
}
