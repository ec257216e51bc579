/*
 * Reports whether a setpoint was saved, together with the key returned under "key".
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api
{
    public class SetPointResponseModel
    {
        [JsonProperty("saved")]
        public bool Saved { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
