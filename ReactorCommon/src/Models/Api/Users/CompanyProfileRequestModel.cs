using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Models.User;

namespace Reactor.Common.Models.Api.Users
{
    /// <summary>
    /// A company profile of the user as the user service sends it; status and role come as
    /// upper-case strings.
    /// </summary>
    public class CompanyProfileRequestModel
    {
        [JsonProperty("companyId")]
        public string CompanyId { get; set; }

        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        [JsonProperty("companyStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CompanyStatusType CompanyStatus { get; set; }

        [JsonProperty("profileId")]
        public string ProfileId { get; set; }

        [JsonProperty("role")]
        [JsonConverter(typeof(StringEnumConverter))]
        public RoleType Role { get; set; }
    }
}
