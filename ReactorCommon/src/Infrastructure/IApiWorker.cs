/*
 * Contract for the low-level sender of HTTP requests, with a replaceable header dictionary.
 */
using Reactor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Infrastructure
{
    public interface IApiWorker : IDisposable
    {
        Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Sends the JSON body with the given verb and returns the typed response together with its
        /// headers. The ascii flag defaults to true.
        /// </summary>
        Task<ApiResponseWithHeaders<T>> SendDataAsync<T>(string url, string json, RequestType requestType, CancellationToken token, bool ascii = true);
    }
}
