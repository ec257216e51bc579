/*
 * Higher-level API caller with shared headers. CallApi's flags for token refresh, time check and
 * request signing all default to true. AnonimousCallApi takes none of these flags.
 */
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services
{
    public interface IApiService : IDisposable
    {
        Dictionary<string, string> Headers { get; set; }
        
        Task<ApiResponseWrapper<TResult>> AnonimousCallApi<TResult>(string url, RequestType requestType, string body, CancellationToken token);
        Task<ApiResponseWrapper<TResult>> CallApi<TResult>(string url, RequestType requestType, string body, CancellationToken token, bool needRefreshToken = true, bool needCheckTime = true, bool signRequest = true);
    }
}
