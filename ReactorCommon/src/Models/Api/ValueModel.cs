/*
 * Carries one value under the "value" key, kept as a string.
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api
{
    public class ValueModel
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
