// Stand-in for AWSSDK.Pinpoint (not served here): accepts every endpoint registration locally.
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Pinpoint.Model;
using Amazon.Runtime;

namespace Amazon.Pinpoint
{
    /// <summary>
    /// There is no push service here: an endpoint update is printed on one line and answered 202
    /// Accepted without a call.
    /// </summary>
    public class AmazonPinpointClient : IAmazonPinpoint
    {
        public AmazonPinpointClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public Task<UpdateEndpointResponse> UpdateEndpointAsync(UpdateEndpointRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var endpoint = request.EndpointRequest;
            Func<string, string> list = name => string.Join(", ", endpoint.Attributes[name]);
            Console.WriteLine($"[pinpoint] endpoint {request.EndpointId} Imei=[{list("Imei")}] SystemTypes=[{list("SystemTypes")}] Language={list("Language")} OptOut={endpoint.OptOut}");
            return Task.FromResult(new UpdateEndpointResponse
            {
                HttpStatusCode = HttpStatusCode.Accepted,
                MessageBody = new MessageBody { Message = "Accepted" }
            });
        }
    }
}
