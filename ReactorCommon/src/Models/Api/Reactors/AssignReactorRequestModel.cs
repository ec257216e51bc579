using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Reactors
{
    /// <summary>
    /// Body of an assignment request; Key is the reactor's read key.
    /// </summary>
    public class AssignReactorRequestModel
    {
        [JsonProperty("imei")]
        public string Imei { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }
    }
}
