/*
 * Binds the profile returned by the user service through Newtonsoft, one camelCase key per
 * property; it mirrors PersonalInfoRequestModel and adds Id. A missing key leaves a string null
 * and IsSubscriptionEnabled false, so an absent flag cannot be told from a false one.
 */
using Newtonsoft.Json;

namespace Reactor.Common.Models.Api.Users
{
    /// <summary>
    /// The user's profile as stored by the user service after an update.
    /// </summary>
    public class PersonalInfoResponseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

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
