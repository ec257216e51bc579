// Stand-in for AWSSDK.Pinpoint (not served here): the endpoint registration call.
using System.Threading;
using System.Threading.Tasks;
using Amazon.Pinpoint.Model;

namespace Amazon.Pinpoint
{
    /// <summary>
    /// The Pinpoint operation used by the app.
    /// </summary>
    public interface IAmazonPinpoint
    {
        Task<UpdateEndpointResponse> UpdateEndpointAsync(UpdateEndpointRequest request, CancellationToken cancellationToken = default(CancellationToken));
    }
}
