/*
 * Holds one country entry read from JSON, with each property bound to a camel-case key such as
 * "countryCode" or "phoneCode".
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api
{
    public class CountryCodeResponseModel
    {
        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("phoneCode")]
        public string PhoneCode { get; set; }
    }
}
