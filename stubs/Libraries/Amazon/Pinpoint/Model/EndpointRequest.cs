// Stand-in for AWSSDK.Pinpoint (not served here): an endpoint's settings.
using System.Collections.Generic;

namespace Amazon.Pinpoint.Model
{
    /// <summary>
    /// The endpoint's channel, address, attributes, demographic and location.
    /// </summary>
    public class EndpointRequest
    {
        public string Address { get; set; }

        public Dictionary<string, List<string>> Attributes { get; set; }

        public ChannelType ChannelType { get; set; }

        public EndpointDemographic Demographic { get; set; }

        public string EffectiveDate { get; set; }

        public EndpointLocation Location { get; set; }

        public string OptOut { get; set; }
    }
}
