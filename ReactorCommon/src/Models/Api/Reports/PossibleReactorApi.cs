using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reports
{
    /// <summary>
    /// A reactor a report can be made for.
    /// </summary>
    public class PossibleReactorApi
    {
        [JsonProperty("imei")]
        public string Imei { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("deviceKey")]
        public string DeviceKey { get; set; }
    }
}
