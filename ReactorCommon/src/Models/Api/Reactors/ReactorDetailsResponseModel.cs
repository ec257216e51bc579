/*
 * Maps one reactor object from JSON through Newtonsoft attributes, with each property bound to its
 * camelCase key. A key missing from the JSON leaves the property at its default: null for the
 * strings and the zero value for the two enums.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Api.Reactors
{
    /// <summary>
    /// A reactor as the reactor service describes it; access level and status come as upper-case
    /// strings.
    /// </summary>
    public class ReactorDetailsResponseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("imei")]
        public string Imei { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("companyId")]
        public string CompanyId { get; set; }

        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// StringEnumConverter matches the string against enum member names; a string that matches
        /// no member makes deserialization throw.
        /// </summary>
        [JsonProperty("accessLevel")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AccessLevelReactorType AccessLevel { get; set; }

        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AssignmentReactorStatus Status { get; set; }
    }
}
