// Stand-in for AWSSDK.Pinpoint (not served here): an endpoint's location.
namespace Amazon.Pinpoint.Model
{
    /// <summary>
    /// Where the endpoint is.
    /// </summary>
    public class EndpointLocation
    {
        public string Country { get; set; }
    }
}
