/*
 * Unwraps the "activeProfile" JSON object into a company profile model.
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Users
{
    public class ActiveProfileResponseModel
    {
        [JsonProperty("activeProfile")]
        public CompanyProfileRequestModel CompanyProfileRequestModel { get; set; }
    }
}
