// Stand-in for AWSSDK.Pinpoint (not served here): UpdateEndpoint answer.
using Amazon.Runtime;

namespace Amazon.Pinpoint.Model
{
    /// <summary>
    /// Answer to UpdateEndpoint.
    /// </summary>
    public class UpdateEndpointResponse : AmazonWebServiceResponse
    {
        public MessageBody MessageBody { get; set; }
    }
}
