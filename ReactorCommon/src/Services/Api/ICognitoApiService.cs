/*
 * Refreshes the token and returns the wrapped AWS response; the call can be cancelled.
 */
using Reactor.Common.Infrastructure;
using Reactor.Common.Models.Api;
using System.Threading;
using System.Threading.Tasks;

namespace Reactor.Common.Services.Api
{
    public interface ICognitoApiService
    {
        Task<ResponseWrapper<AwsResponse>> UpdateToken(CancellationToken token);
    }
}
