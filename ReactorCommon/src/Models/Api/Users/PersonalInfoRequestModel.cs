using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Users
{
    /// <summary>
    /// Editable profile fields sent to the user service; Language is two letters, Phone is
    /// "+code-number" or empty.
    /// </summary>
    public class PersonalInfoRequestModel
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("isSubscriptionEnabled")]
        public bool IsSubscriptionEnabled { get; set; }
    }
}
