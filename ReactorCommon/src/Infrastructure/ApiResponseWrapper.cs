using System;
using System.Collections.Generic;
using Reactor.Common.Enums;

namespace Reactor.Common.Infrastructure
{
    /// <summary>
    /// Raw outcome of one API call: the parsed result, how the call ended, the response headers
    /// and the corrected time of the answer.
    /// </summary>
    public class ApiResponseWrapper<T>
    {
        public T Result { get; set; }

        /// <summary>
        /// Never null on a new wrapper, and it starts as ServiceUnavailable: ApiService's retry
        /// loop runs only while the status is still ServiceUnavailable.
        /// </summary>
        public ResponseStatus ResponseStatus { get; set; } = new ResponseStatus { ResponseType = ResponseType.ServiceUnavailable };

        public Dictionary<string, string> ResponseHeaders { get; set; }

        public DateTime TrueDateTime { get; set; }
    }
}
