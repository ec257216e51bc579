// Stand-in for AWSSDK.Pinpoint (not served here): an endpoint's device data.
namespace Amazon.Pinpoint.Model
{
    /// <summary>
    /// The device and app the endpoint belongs to.
    /// </summary>
    public class EndpointDemographic
    {
        public string AppVersion { get; set; }

        public string Locale { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string Platform { get; set; }

        public string PlatformVersion { get; set; }

        public string Timezone { get; set; }
    }
}
