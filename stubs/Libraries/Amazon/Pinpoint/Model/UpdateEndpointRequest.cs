// Stand-in for AWSSDK.Pinpoint (not served here): UpdateEndpoint input.
namespace Amazon.Pinpoint.Model
{
    /// <summary>
    /// Creates or updates an endpoint of an application.
    /// </summary>
    public class UpdateEndpointRequest
    {
        public string ApplicationId { get; set; }

        public string EndpointId { get; set; }

        public EndpointRequest EndpointRequest { get; set; }
    }
}
