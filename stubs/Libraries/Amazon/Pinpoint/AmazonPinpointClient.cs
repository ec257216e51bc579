// Stand-in for AWSSDK.Pinpoint (not served here): accepts every endpoint registration locally.
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Pinpoint.Model;
using Amazon.Runtime;

namespace Amazon.Pinpoint
{
    /// <summary>
    /// There is no push service here: an endpoint update is answered 202 Accepted without a call.
    /// </summary>
    public class AmazonPinpointClient : IAmazonPinpoint
    {
        public AmazonPinpointClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public Task<UpdateEndpointResponse> UpdateEndpointAsync(UpdateEndpointRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult(new UpdateEndpointResponse
            {
                HttpStatusCode = HttpStatusCode.Accepted,
                MessageBody = new MessageBody { Message = "Accepted" }
            });
        }
    }
}
